/*
 * Handles the main menu buttons: loading the game scene, opening the leaderboard, toggling sound
 * and quitting. On start it draws the sound icon from the stored "sound" value, where 1 means on
 * and is the default, and it reports the stored highest score to the leaderboard.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public string playGameLevel;
    public string HighScoreLevel;
    private AudioManager audioManager;
    public Image[] buttonImages;
    private bool soundState = true;
    private int state;
    private LeaderboardsController leaderboardsController;

    // Start is called before the first frame update
    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>();
        soundState = PlayerPrefs.GetInt("sound", 1) == 1;
        changeSoundButtonImage(PlayerPrefs.GetInt("sound", 1));
        leaderboardsController = FindObjectOfType<LeaderboardsController>();
        leaderboardsController.ReportScore(PlayerPrefs.GetInt("highestScore", 0));
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void playGame()
    {
        SceneManager.LoadScene(playGameLevel);
    }

    public void highScore()
    {
        leaderboardsController.OpenLeaderboardsScore();
    }

    public void sound()
    {
        // The current state is read from PlayerPrefs rather than from the field, so the toggle
        // follows the stored setting; without an AudioManager the flipped value is written here
        // directly.
        soundState = PlayerPrefs.GetInt("sound", 1) == 1;
        soundState = !soundState;
        state = soundState ? 1 : 0;
        changeSoundButtonImage(state);

        if (audioManager != null)
        {
            audioManager.setSoundSettingState();
        }
        else
        {
            PlayerPrefs.SetInt("sound", state);
        }
    }

    public void quitGame()
    {
        Application.Quit();
    }

    private void changeSoundButtonImage(int state)
    {
        // State 1 shows buttonImages[1] and hides buttonImages[0], and any other value does the
        // reverse, so the array needs two entries.
        if(state == 1)
        {
            buttonImages[0].gameObject.SetActive(false);
            buttonImages[1].gameObject.SetActive(true);
        }
        else
        {
            buttonImages[0].gameObject.SetActive(true);
            buttonImages[1].gameObject.SetActive(false);
        }    
    }
}
