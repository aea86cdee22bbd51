/*
 * Keeps the match state that the other controllers share: score, life icons, health bar, wave
 * banner and whether the player is dead. Update polls the player's life count and redraws the
 * icons only when it changes. PlayerController calls showDeathMenu when its last life is gone, and
 * the death menu's restart calls setGameSettingsForRestart, which resets this class and then the
 * player, enemy generator and power-ups. The highest score and the sound setting persist in
 * PlayerPrefs under "highestScore" and "sound".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public Image[] liveImages;
    private PlayerController player;
    private int lastLiveCount;
    private int score;
    public Text scoreText;
    public DeathMenuController deathPanel;
    private EnemyGenerator enemyGenerator;
    public Text deathScoreText;
    public Image healthBar;
    public Text waveText;
    private bool isPlayerDead = false;
    private PowerUpManager powerUpManager;
    private int highestScore;
    public Text highestScoreText;
    private int adForDeath;
    private AdsController adsController;

    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerController>();
        lastLiveCount = player.getLiveCount();
        score = 0;
        enemyGenerator = FindObjectOfType<EnemyGenerator>();
        powerUpManager = FindObjectOfType<PowerUpManager>();
        adForDeath = 0;
        adsController = FindObjectOfType<AdsController>();
    }

    // Update is called once per frame
    void Update()
    {
        checkPlayerLiveCount();
    }

    private void checkPlayerLiveCount()
    {
        if (lastLiveCount != player.getLiveCount())
        {
            setLiveImageVisibilities(player.getLiveCount());
            lastLiveCount = player.getLiveCount();
        }
    }

    private void setLiveImageVisibilities(int count)
    {
        // At most four icons are shown, the same cap PlayerController puts on lives; for example,
        // a count of 2 with four images shows the first two and hides the rest.
        if(count > 4)
        {
            count = 4;
        }

        for (int i = 0; i < liveImages.Length; i++)
        {
            if (i < count)
            {
                liveImages[i].gameObject.SetActive(true);
                liveImages[i].enabled = true;
            }
            else
            {
                liveImages[i].gameObject.SetActive(false);
                liveImages[i].enabled = false;
            }
        }
    }

    public void addScore(int points)
    {
        score = score + points;
    }

    public void setScoreText()
    {
        scoreText.text = "SCORE: " + score;
    }

    public void showDeathMenu()
    {
        // The dead flag is set first; EnemyGenerator's Update checks it and stops starting or
        // announcing waves.
        setIsPlayerDead(true);
        deathScoreText.text = "Your Score\n" + score;
        powerUpManager.setPowerUpIndicatorCircle(0f);
        powerUpManager.deactivateAllPowerUps();
        // The stored high score is replaced only by a strictly higher score, and in either case
        // the text shows the larger of the two.
        if (score > getHighestScore())
        {
            setHighestScore(score);
            highestScoreText.text = score.ToString();
        }
        else
        {
            highestScoreText.text = getHighestScore().ToString();
        }

        deathPanel.gameObject.SetActive(true);
        enemyGenerator.playerDeath();
    }

    public void setGameSettingsForRestart()
    {
        adForDeath++;

        // Every third restart shows an interstitial ad, and the counter then starts over.
        if(adForDeath == 3)
        {
            adForDeath = 0;
            adsController.ShowInterstitial();
        }

        score = 0;
        // lastLiveCount matches the 3 lives the player is reset to, so the next
        // checkPlayerLiveCount sees no change and the icons drawn here stay as they are.
        lastLiveCount = 3;
        setScoreText();
        setHealthBarValue(1f);
        setLiveImageVisibilities(3);
        player.setGameSettingsForRestart();
        // Clearing the dead flag lets EnemyGenerator's Update begin and announce a wave again.
        setIsPlayerDead(false);
        enemyGenerator.setGameSettingsForRestart();
        powerUpManager.setGameSettingsForRestart();
    }

    public void setHealthBarValue(float amount)
    {
        healthBar.fillAmount = amount;
    }

    public float getHealthBarValue()
    {
        return healthBar.fillAmount;
    }

    public void showWaveText(int wave)
    {
        waveText.text = "Wave " + wave;
        waveText.gameObject.SetActive(true);

        // The banner hides itself 2 seconds later; deactivateWaveText hides it at once, as on
        // player death.
        StartCoroutine(disableWaveTextAfterTime(2f));
    }

    private IEnumerator disableWaveTextAfterTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        waveText.gameObject.SetActive(false);
    }

    public void deactivateWaveText()
    {
        waveText.gameObject.SetActive(false);
    }

    public void setIsPlayerDead(bool state)
    {
        isPlayerDead = state;
    }

    public bool getIsPlayerDead()
    {
        return isPlayerDead;
    }

    public int getHighestScore()
    {
        return PlayerPrefs.GetInt("highestScore", 0);
    }

    public void setHighestScore(int score)
    {
        PlayerPrefs.SetInt("highestScore", score);
    }

    public int getSoundState()
    {
        return PlayerPrefs.GetInt("sound", 1);
    }

    public void setSoundState(int state)
    {
        PlayerPrefs.SetInt("sound", state);
    }
}
