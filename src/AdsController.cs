using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Initializes the ad service on Start and shows interstitials for GameManager.
/// </summary>
public class AdsController : MonoBehaviour
{
    public string gameId;

    void Start()
    {
        Advertisement.Initialize(gameId);
    }

    public void ShowInterstitial()
    {
        Advertisement.Show();
    }
}
