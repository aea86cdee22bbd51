using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class GameStartController : MonoBehaviour
{
    public Button[] menuButtons;
    private bool waitingForSplash = true;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Menu buttons become usable only after the splash screen finishes, and this runs once.
        if (waitingForSplash && SplashScreen.isFinished)
        {
            foreach(Button button in menuButtons)
            {
                button.interactable = true;
            }
            waitingForSplash = false;
        }
    }
}
