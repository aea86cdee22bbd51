/*
 * Runs enemy waves, each with a target of 30 enemies plus 5 per finished wave, spawned in batches
 * from the regular pool; once the wave count reaches 7, some enemies in each batch come from the
 * level-two pool. Update drives the cycle: it sets up a wave, announces it once no EnemyController
 * is active, pauses spawning for 5 seconds, then spawns a batch every spawningCooldownDuration
 * seconds until the target is met. It reads GameManager's player-dead flag, and GameManager calls
 * playerDeath and setGameSettingsForRestart to pause or reset the shared counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemyGenerator : MonoBehaviour
{
    public GameObject enemySpawnPoint;
    public ObjectPooler enemyPool;
    public ObjectPooler enemyLvl2Pool;
    private List<GameObject> enemyList;
    public GameManager gameManager;
    private bool isEnemyExist;
    public float spawningCooldownDuration = 3f;
    public int spawnCount = 10;
    private float cooldownTimer = 2f;
    private bool newWave = true;
    private int numOfSpawnedEnemyAtStart = 30;
    private bool stopSpawning;
    private int numOfSpawnedEnemy;
    private int waveCount;
    private int numOfEnemyOfWave;
    private bool isFirstSpawnOfGame = true;
    private int numOfLevelTwoEnemy;
    private bool spawnLevelTwoEnemies;


    // Start is called before the first frame update
    void Start()
    {
        enemyList = new List<GameObject>();
        setVariableSettingsForNewGame();
        isFirstSpawnOfGame = true;
        spawnLevelTwoEnemies = false;
    }

    // Update is called once per frame
    void Update()
    {
        // This runs every frame while newWave is true, but it only recomputes the target and
        // zeroes the spawned count, so repeating it does no harm.
        if (newWave && !gameManager.getIsPlayerDead())
        {
            beginNewWave();
        }

        cooldownTimer -= Time.deltaTime;
        // While newWave is true the batch flag stays set, so nothing spawns between the last batch
        // of a wave and the next announcement.
        if(cooldownTimer <= 0f && !newWave)
        {
            isEnemyExist = false;
            cooldownTimer = spawningCooldownDuration;
        }

        // Announce the next wave, shown 1-based, only once no active EnemyController is left and the
        // player is alive; spawning then pauses for 5 seconds.
        if(newWave && !gameManager.getIsPlayerDead() && FindObjectsOfType<EnemyController>().Length == 0)
        {
            newWave = false;
            gameManager.showWaveText(waveCount + 1);
            // The coroutine calls stopEnemySpawning(true) before its first yield, so the spawn
            // check below is already blocked in this same frame.
            StartCoroutine(waitFor(5f));
        }

        if (!isEnemyExist && !stopSpawning)
        {

            // With the default spawnCount of 10 and targets rising by 5, a wave of 35 spawns as
            // 10, 10, 10 and then 5.
            if (calculateNumOfEnemyNeedToSpawn() == 5)
            {
                spawnEnemy(5);
            }
            else
            {
                spawnEnemy(spawnCount);
            }
        }
        
        
    }

    private void spawnEnemy(int spawnCount)
    {
        isEnemyExist = true;
        enemyList.Clear();

        for (int i = 0; i < spawnCount; i++)
        {
            enemyList.Add(enemyPool.GetPooledObject());
            enemyList[i].SetActive(true);
        }

        
        // isFirstSpawnOfGame is set only on start and restart, so spawnLevelTwoEnemies is decided
        // once per game from waveCount, which is then 0, making 0 % 7 == 0 true.
        if (isFirstSpawnOfGame)
        {
            if (waveCount % 7 == 0)
            {
                spawnLevelTwoEnemies = true;
            }
            else
            {
                spawnLevelTwoEnemies = false;
            }
            isFirstSpawnOfGame = false;
        }

        if (spawnLevelTwoEnemies)
        {
            // waveCount / 7 is integer division: waves 0 to 6 give none, wave 7 with a batch of 10
            // gives (int)(10 * 0.2 * 1) = 2, and wave 14 gives 4.
            numOfLevelTwoEnemy = (int)((spawnCount) * (0.2 * (waveCount / 7)));

            for (int i = 0; i < numOfLevelTwoEnemy; i++)
            {
                // The first numOfLevelTwoEnemy regular enemies go back inactive and are replaced by
                // level-2 ones.
                enemyList[i].SetActive(false);
                enemyList[i] = enemyLvl2Pool.GetPooledObject();
                enemyList[i].SetActive(true);
            }
        }
        

        Vector3 spawnPos = enemySpawnPoint.transform.position;
        
        float offset;

        for (int i = 0; i < spawnCount; i++)
        {
            // The int overload of Random.Range returns -5 to 4, and the same offset goes on x and
            // y, so a batch lies along a diagonal through the spawn point.
            offset = Random.Range(-5, 5);
            enemyList[i].transform.position = new Vector3(spawnPos.x + offset, spawnPos.y + offset, spawnPos.z);
        }

        checkSpawnedEnemyNumber(spawnCount);
    }

    public void stopEnemySpawning(bool spawn)
    {
        stopSpawning = spawn;
    }

    public void playerDeath()
    {
        stopEnemySpawning(true);

        // FindObjectsOfType returns only active enemies; resetting shotCount keeps a once-hit
        // "enemy2" from dying to one hit when it is reused.
        EnemyController[] enemies = FindObjectsOfType<EnemyController>();

        foreach(EnemyController controller in enemies)
        {
            controller.resetShotCount();
            controller.gameObject.SetActive(false);
        }

        gameManager.deactivateWaveText();
    }

    public void setGameSettingsForRestart()
    {
        isFirstSpawnOfGame = true;
        spawnLevelTwoEnemies = false;
        stopEnemySpawning(false);
        setVariableSettingsForNewGame();
    }

    private void beginNewWave()
    {
        numOfSpawnedEnemy = 0;
        numOfEnemyOfWave = numOfSpawnedEnemyAtStart + waveCount * 5;
    }

    private IEnumerator waitFor(float waitTime)
    {
        stopEnemySpawning(true);
        yield return new WaitForSeconds(waitTime);
        stopEnemySpawning(false);
    }

    private void checkSpawnedEnemyNumber(int count)
    {
        numOfSpawnedEnemy += count;

        // A wave ends only on an exact match with its target; waveCount then rises, which sets the
        // next target and the next announced number.
        if(numOfSpawnedEnemy == numOfEnemyOfWave)
        {
            newWave = true;
            waveCount++;
        }
    }

    private int calculateNumOfEnemyNeedToSpawn()
    {
        return numOfEnemyOfWave - numOfSpawnedEnemy;
    }

    private void setVariableSettingsForNewGame()
    {
        if (enemyList == null)
        {
            enemyList = new List<GameObject>();
        }

        newWave = true;
        isEnemyExist = false;
        numOfSpawnedEnemy = 0;
        waveCount = 0;
        cooldownTimer = 2f;
        numOfEnemyOfWave = 0;
    }

    public int getWaveCount()
    {
        return waveCount;
    }
}
