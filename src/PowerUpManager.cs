/*
 * Shows one power-up pickup at a time from a fixed array and drives a countdown circle while the
 * player holds a power. Each frame with no pickup showing and no power held, Update rolls one of
 * four kinds, then a chance check for that kind. Other code reports pickup and power state through
 * the two setters. activatePowerUpIndicator starts the countdown, a coroutine drains the circle by
 * 0.1 every 1.2 seconds, and deactivatePowerUpIndicator ends the power.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpManager : MonoBehaviour {
	public PowerUpController[] powerUps;
	public Transform powerUpSpawnPoint;

	bool isAnyPowerUpActive;
	bool isPlayerHasActivePower;
	
	public Image powerUpIndicatorCircle;
	public Image[] powerUpIndicators;
	bool powerUpIndicatorActive;
	int indicatorType;

	public float doubleFireProb = 0.3f;
	public float tripleFireProb = 0.3f;
	public float playerHealthProb = 0.3f;
	public float baseHealthProb = 0.3f;

	private WaitForSeconds waitForSeconds;
    bool isCoroutineStarted;

	PlayerController playerController;
	GameManager gameManager;
	AudioManager audioManager;
	EnemyGenerator enemyGenerator;
	
    void Start() {
        waitForSeconds = new WaitForSeconds(1.2f);
        playerController = FindObjectOfType<PlayerController>();
		gameManager = FindObjectOfType<GameManager>();
		audioManager = FindObjectOfType<AudioManager>();
		enemyGenerator = FindObjectOfType<EnemyGenerator>();
    }

    void Update() {
		// isCoroutineStarted stops a second countdown from starting while one runs; the coroutine
		// clears it when it exits.
		if(powerUpIndicatorActive && !isCoroutineStarted) {
			StartCoroutine(fillPowerUpIndicatorCircle());
			isCoroutineStarted = true;
		}

		if(!isAnyPowerUpActive && !isPlayerHasActivePower) {
			// Integer Random.Range excludes the upper bound, so this gives 1 to 4, one value per
			// case. A failed check changes no flags, so the roll repeats next frame and the
			// probabilities apply per frame.
			int powerUpIndex = Random.Range(1, 5);

			switch(powerUpIndex) {
				case 1:
					if(Random.value <= doubleFireProb) {
						spawnPowerUp(powerUps[0]);
					}
					break;
				case 2:
					// Triple fire is offered only once the wave count reaches 7.
					if(Random.value <= tripleFireProb && enemyGenerator.getWaveCount() >= 7) {
						spawnPowerUp(powerUps[1]);
					}
					break;
				case 3:
					if(Random.value <= playerHealthProb) {
						spawnPowerUp(powerUps[2]);
					}
					break;
				case 4:
					// Base health is offered only when the health bar value is at most 0.5.
					if(Random.value <= baseHealthProb && gameManager.getHealthBarValue() <= 0.5f) {
						spawnPowerUp(powerUps[3]);
					}
					break;
			}
		}
    }

	void spawnPowerUp(PowerUpController powerUp) {
		// Integer range gives -4 to 3, and the same offset goes to x and y, so the pickup lands on
		// a diagonal through the spawn point: -2 gives (x-2, y-2).
		int rangeValue = Random.Range(-4, 4);
		Vector3 position = powerUpSpawnPoint.position;

        powerUp.gameObject.transform.position = new Vector3(position.x + rangeValue, position.y + rangeValue, position.z);
        powerUp.gameObject.SetActive(true);
		isAnyPowerUpActive = true;
	}

	public void setIsAnyPowerUpActive(bool state) {
		isAnyPowerUpActive = state;
	}

	public void setIsPlayerHasActivePower(bool state) {
		isPlayerHasActivePower = state;
	}

	public void activatePowerUpIndicator(int type) {
		powerUpIndicatorCircle.gameObject.SetActive(true);
		powerUpIndicatorCircle.enabled = true;
		powerUpIndicators[type].gameObject.SetActive(true);
		powerUpIndicators[type].enabled = true;
		powerUpIndicatorActive = true;
		indicatorType = type;
		powerUpIndicatorCircle.fillAmount = 1;
	}

	public void deactivatePowerUpIndicator(int type) {
		powerUpIndicatorCircle.gameObject.SetActive(false);
		powerUpIndicatorCircle.enabled = false;
		powerUpIndicators[type].gameObject.SetActive(false);
		powerUpIndicators[type].enabled = false;
		powerUpIndicatorActive = false;

		// Clearing the held-power flag lets Update roll new pickups again.
		setIsPlayerHasActivePower(false);
		playerController.setDefaultFireType();
		audioManager.Play("PowerDown");
	}

	private IEnumerator fillPowerUpIndicatorCircle() {
		while(powerUpIndicatorActive) {
			// From a full circle of 1, this takes about ten steps, roughly 12 seconds. The last
			// step ends the power, which clears powerUpIndicatorActive, so the loop exits after
			// one more wait.
			if(powerUpIndicatorCircle.fillAmount - 0.1f <= 0) {
				powerUpIndicatorCircle.fillAmount = 0;
				deactivatePowerUpIndicator(indicatorType);
			}
			else {
				powerUpIndicatorCircle.fillAmount -= 0.1f;
			}
			
			yield return waitForSeconds;
		}

		isCoroutineStarted = false;
	}

	public void setGameSettingsForRestart() {
		isAnyPowerUpActive = false;
		isPlayerHasActivePower = false;

		if(powerUpIndicatorActive) {
			deactivatePowerUpIndicator(indicatorType);
		}
		powerUpIndicatorActive = false;
		// Stopping the coroutine skips its own reset of isCoroutineStarted, so that flag is
		// cleared here.
		StopAllCoroutines();
		isCoroutineStarted = false;
		if(waitForSeconds == null) {
			waitForSeconds = new WaitForSeconds(1.2f);
		}
		deactivateAllPowerUps();
	}

	public void setPowerUpIndicatorCircle(float amount) {
		powerUpIndicatorCircle.fillAmount = amount;
	}

	public void deactivateAllPowerUps() {
		// FindObjectsOfType returns only active objects, so pickups that are already hidden are
		// left as they are.
		PowerUpController[] controllers = FindObjectsOfType<PowerUpController>();
		foreach(PowerUpController control in controllers) {
			control.gameObject.SetActive(false);
		}
	}
}
