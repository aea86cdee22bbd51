using UnityEngine;

/// <summary>
/// Plays the sound whose clip has the given name while the stored "sound" setting is on (a missing
/// key counts as on), and flips that stored setting.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioSource[] sounds;

    public void Play(string name)
    {
        if (PlayerPrefs.GetInt("sound", 1) != 1)
        {
            return;
        }

        foreach (AudioSource sound in sounds)
        {
            if (sound.clip.name == name)
            {
                sound.Play();
            }
        }
    }

    public void setSoundSettingState()
    {
        PlayerPrefs.SetInt("sound", PlayerPrefs.GetInt("sound", 1) == 1 ? 0 : 1);
    }
}
