/*
 * These tests drive the example scenes through Host.Command strings and the stub frame loop, then
 * check the returned screen line, the captured console output, stored PlayerPrefs and counts of
 * active components. Play's constructor resets the static state that would otherwise carry over
 * between tests: stored prefs, leaderboard bests, the random seed and the console writer.
 * Host.Start then reloads the engine's objects, routines and input. Helpers wrap the recurring
 * sequences: Open steps one frame, Die takes four enemy hits, ClearField and ReachWave drain
 * enemies to move waves on, and OpenWithPickup fixes which pickup can spawn.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scenes through the host's commands and the engine's frame loop.
public abstract class Play
{
    /// <summary>
    /// The constructor points Console at this writer, so the "sound:", "ad:" and "leaderboard:"
    /// lines land here for assertions.
    /// </summary>
    protected readonly StringWriter output = new StringWriter();

    protected Play()
    {
        // Deleting the prefs file keeps a stored high score or sound setting from leaking into the
        // next test or run.
        PlayerPrefs.DeleteAll();
        Social.boards.Clear();
        // A fixed seed makes every random draw repeat from run to run, so enemy and pickup spawns
        // can be asserted exactly.
        UnityEngine.Random.InitState(1);
        Console.SetOut(output);
    }

    protected static string Open(string scene)
    {
        Host.Start(scene);
        // "wait 0" steps exactly one frame, so Awake and Start have run and the returned line
        // shows the opened scene.
        return Host.Command("wait 0");
    }

    protected static string Run(params string[] commands)
    {
        string screen = null;
        foreach (string command in commands)
        {
            // Only the last command's screen is returned, or null when no commands are given.
            screen = Host.Command(command);
        }
        return screen;
    }

    protected static T Find<T>()
    {
        return Object.FindObjectOfType<T>();
    }

    protected static int Count<T>()
    {
        return Object.FindObjectsOfType<T>().Length;
    }

    protected static int Enemies(string tag)
    {
        return Object.FindObjectsOfType<EnemyController>().Count(enemy => enemy.tag == tag);
    }

    // Opens the game with one kind of pickup always offered: 0 double fire, 1 triple, 2 life, 3 base.
    protected static PowerUpManager OpenWithPickup(int kind)
    {
        // Host.Start runs no frame, so the probabilities below are set before the manager's Awake,
        // Start or Update runs.
        Host.Start("Game");
        PowerUpManager manager = Find<PowerUpManager>();
        manager.doubleFireProb = kind == 0 ? 1f : 0f;
        manager.tripleFireProb = kind == 1 ? 1f : 0f;
        manager.playerHealthProb = kind == 2 ? 1f : 0f;
        manager.baseHealthProb = kind == 3 ? 1f : 0f;
        return manager;
    }

    protected static string Die()
    {
        // Enemies first arrive after about 5 s; each later hit waits 0.5 s, which outlasts the 0.4
        // s damage clip, and the fourth hit's screen is returned.
        Run("wait 5.1", "hit player enemy", "wait 0.5", "hit player enemy", "wait 0.5", "hit player enemy", "wait 0.5");
        return Run("hit player enemy");
    }

    // Every enemy on the field touches the game border.
    protected static void ClearField()
    {
        // Only active colliders are searched, and First throws if the border is inactive.
        GameObject border = Object.FindObjectsOfType<Collider2D>().First(collider => collider.tag == "GameBorders").gameObject;
        foreach (EnemyController enemy in Object.FindObjectsOfType<EnemyController>())
        {
            // Contacts are sent directly with no frame stepped, so every enemy is handled before
            // anything else runs.
            Engine.Contact(enemy.gameObject, border);
        }
    }

    // Clears each batch until the given wave (from 0) has begun; bounded, so a broken wave rule fails.
    protected static void ReachWave(int wave)
    {
        // Each batch waits 3 s, the gap between spawned batches seen in
        // WavesGrowByFiveInBatchesOfTen, so a wave advances after its batches are cleared; 60
        // batches cover 180 s.
        for (int batch = 0; batch < 60 && Find<EnemyGenerator>().getWaveCount() < wave; batch++)
        {
            Run("wait 3");
            ClearField();
        }
    }

    protected static float[] MissilesX()
    {
        // The positions are sorted, so the order in which pooled missiles were reused does not
        // affect the comparison.
        return Object.FindObjectsOfType<MissileController>().Select(missile => missile.transform.position.x).OrderBy(x => x).ToArray();
    }
}

public class MainMenuTests : Play
{
    [Fact]
    public void MenuShowsSoundOnAndReportsStoredBest()
    {
        // The best score is stored before the menu opens, so the report made when the menu starts
        // sends 70.
        PlayerPrefs.SetInt("highestScore", 70);
        string screen = Open("MainMenu");
        Assert.Contains("SoundOnImage", screen);
        Assert.DoesNotContain("SoundOffImage", screen);
        Assert.Equal(70, Social.boards["HighScore"]);
    }

    [Fact]
    public void ButtonsUnlockAfterSplash()
    {
        Open("MainMenu");
        // Splitting on "locked" counts its occurrences: 1 + 75 frames reach 1.52 s, still before
        // the 2 s splash end, so all four buttons are locked; 50 more frames reach 2.52 s and
        // unlock them.
        Assert.Equal(4, Run("wait 1.5").Split("locked").Length - 1);
        Assert.DoesNotContain("locked", Run("wait 1"));
    }

    [Fact]
    public void PlayLoadsGame()
    {
        Open("MainMenu");
        // The load requested by playGame happens at the end of that same frame and the new scene
        // is started at once, so the returned line already shows the game.
        Assert.Contains("Score \"SCORE: 0\"", Run("click MainMenu playGame"));
    }

    [Fact]
    public void HighScoreShowsReportedBest()
    {
        PlayerPrefs.SetInt("highestScore", 120);
        Open("MainMenu");
        Run("click MainMenu highScore");
        Assert.Contains("leaderboard: HighScore 120", output.ToString());
    }

    [Fact]
    public void SoundFlipsStoredSettingAndSilencesAudio()
    {
        Open("MainMenu");
        Assert.Contains("SoundOffImage", Run("click MainMenu sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
        Assert.Contains("SoundOnImage", Run("click MainMenu sound"));
        Assert.Equal(1, PlayerPrefs.GetInt("sound", 1));
        // The third click turns sound off before the game loads, so firing prints no "sound:"
        // line.
        Run("click MainMenu sound", "click MainMenu playGame", "touch");
        Assert.Equal(1, Count<MissileController>());
        Assert.DoesNotContain("sound:", output.ToString());
    }

    [Fact]
    public void QuitEndsProgram()
    {
        bool quit = false;
        // This subscribes its own handler, because Host.Main, which holds the program's flag, is
        // not run here.
        Application.quitting += () => quit = true;
        Open("MainMenu");
        Run("click MainMenu quitGame");
        Assert.True(quit);
    }
}

public class PlayerTests : Play
{
    [Fact]
    public void TiltSteersAlongXAndRestsAtTheSide()
    {
        Open("Game");
        Run("tilt 1", "wait 0.2");
        Vector3 position = Find<PlayerController>().transform.position;
        // The range allows for a frame either way in the ten-odd frames the tilt acts.
        Assert.InRange(position.x, 0.9f, 1.1f);
        Assert.Equal(-4f, position.y);
        Assert.EndsWith("ship x=4.11", Run("wait 2", "tilt 0"));
    }

    [Fact]
    public void TouchFiresOneMissileThatEndsAtBorder()
    {
        Open("Game");
        Run("touch", "wait 1");
        Assert.Equal(1, Count<MissileController>());
        Assert.Contains("sound: FireMissileSound", output.ToString());
        Run("hit playerFire MissileBorder");
        Assert.Equal(0, Count<MissileController>());
    }

    [Fact]
    public void NextShotWaitsForReleaseAndCooldown()
    {
        Open("Game");
        // The second touch comes one frame after the first and fires nothing; after a release and
        // 0.5 s, a new touch fires again.
        Run("touch", "release", "touch");
        Assert.Equal(1, Count<MissileController>());
        Run("release", "wait 0.5", "touch");
        Assert.Equal(2, Count<MissileController>());
    }

    [Fact]
    public void PoolReusesInactiveClonesAndGrows()
    {
        Open("Game");
        ObjectPooler pool = Object.FindObjectsOfType<ObjectPooler>().First(pooler => pooler.gameObject.name == "MissilePool");
        GameObject first = pool.GetPooledObject();
        first.SetActive(true);
        // The first object is active, so the pool hands out another one; once it is inactive
        // again, the same object comes back.
        Assert.NotSame(first, pool.GetPooledObject());
        first.SetActive(false);
        Assert.Same(first, pool.GetPooledObject());
        // Ten more objects are activated, which takes up all ten clones made with pooledAmount 10,
        // so the next request must create a new inactive one.
        GameObject[] busy = Enumerable.Range(0, 10).Select(index => pool.GetPooledObject()).Select(missile => { missile.SetActive(true); return missile; }).ToArray();
        GameObject grown = pool.GetPooledObject();
        Assert.Equal(10, busy.Distinct().Count());
        Assert.DoesNotContain(grown, busy);
        Assert.False(grown.activeSelf);
    }

    [Fact]
    public void FourthHitOpensDeathMenuWithBestScore()
    {
        Open("Game");
        // At 5.1 s the first ten enemies are on the field, and shooting one scores 10 before the
        // damage checks begin.
        Run("wait 5.1", "touch", "hit playerFire enemy");
        string hurt = Run("hit player enemy");
        Assert.Contains("DamagedPlayer", hurt);
        Assert.Contains("Life x2", hurt);
        // While the damage clip plays the ship is hidden, and after 0.5 s the clip's end brings it
        // back.
        Assert.DoesNotContain("ship", hurt);
        Assert.Contains("ship", Run("wait 0.5"));
        Run("hit player enemy", "wait 0.5", "hit player enemy", "wait 0.5");
        // The wave text is shown just before the fatal hit to check that death hides it.
        Find<GameManager>().showWaveText(2);
        string death = Run("hit player enemy");
        // Describe prints the newline in "Your Score" followed by the score as a literal \n, which
        // is why the source has \\n.
        Assert.Contains("DeathScore \"Your Score\\n10\" | HighestScore \"10\"", death);
        Assert.Equal(10, PlayerPrefs.GetInt("highestScore", 0));
        Assert.Equal(0, Count<EnemyController>());
        Assert.DoesNotContain("WaveText", death);
        Assert.DoesNotContain("Life", death);
    }

    [Fact]
    public void LowerScoreKeepsStoredBest()
    {
        PlayerPrefs.SetInt("highestScore", 50);
        Open("Game");
        Assert.Contains("HighestScore \"50\"", Die());
        Assert.Equal(50, PlayerPrefs.GetInt("highestScore", 0));
    }

    [Fact]
    public void RestartResetsGameAndEveryThirdShowsAd()
    {
        PowerUpManager manager = OpenWithPickup(0);
        Run("wait 5.1", "hit player DoubleFire", "touch", "hit playerFire enemy", "tilt 1", "wait 0.5", "tilt 0", "release");
        // Turning double fire off before dying means the reset game is checked with no pickup
        // spawning again.
        manager.doubleFireProb = 0f;
        Die();
        int ads = Advertisement.shown;
        string screen = Run("click DeathPanel restartGame");
        Assert.DoesNotContain("DeathPanel", screen);
        Assert.Contains("Player | Life x3 | Score \"SCORE: 0\" | HealthBar | WaveText \"Wave 1\"", screen);
        // The restart returns the ship to x 0 after it was tilted away, and a new shot fires a
        // single missile at x 0.
        Assert.EndsWith("ship x=0.00", screen);
        Assert.Equal(0, Count<PowerUpController>());
        Run("wait 5.1", "hit playerFire MissileBorder", "touch");
        Assert.Equal(10, Count<EnemyController>());
        Assert.Equal(new[] { 0f }, MissilesX());
        Die();
        Run("click DeathPanel restartGame");
        // The first two restarts show no ad, and the third shows exactly one.
        Assert.Equal(ads, Advertisement.shown);
        Die();
        Run("click DeathPanel restartGame");
        Assert.Equal(ads + 1, Advertisement.shown);
        Assert.Contains("ad: interstitial", output.ToString());
    }

    [Fact]
    public void DeathMenuReturnsToMainMenu()
    {
        Open("Game");
        Die();
        Assert.Contains("SoundOnImage", Run("click DeathPanel returnMainMenu"));
    }
}

public class EnemyTests : Play
{
    [Fact]
    public void WavesGrowByFiveInBatchesOfTen()
    {
        Assert.Contains("WaveText \"Wave 1\"", Open("Game"));
        // The counts at 4.9, 5.1, 8.1, 11.1 and 14.1 s are 0, 10, 20, 30 and 30, so wave 1 sends
        // 30 enemies in batches of ten, and wave 2 below stops at 35.
        Assert.Equal(new[] { 0, 10, 20, 30, 30 }, new[] { "wait 4.9", "wait 0.2", "wait 3", "wait 3", "wait 3" }.Select(command => { Run(command); return Count<EnemyController>(); }));
        ClearField();
        Assert.Contains("WaveText \"Wave 2\"", Run("wait 0"));
        Assert.Equal(new[] { 0, 10, 20, 30, 35, 35 }, new[] { "wait 4.9", "wait 0.2", "wait 3", "wait 3", "wait 3", "wait 3" }.Select(command => { Run(command); return Count<EnemyController>(); }));
        Assert.DoesNotContain("WaveText", Run("wait 0"));
    }

    [Fact]
    public void ShotEnemyScoresTenWithExplosion()
    {
        Open("Game");
        string screen = Run("wait 5.1", "touch", "hit playerFire enemy");
        Assert.Contains("Score \"SCORE: 10\"", screen);
        Assert.Contains("Explosion", screen);
        // Ten spawned minus the one shot leaves 9, and the missile that hit is gone too.
        Assert.Equal(9, Count<EnemyController>());
        Assert.Equal(0, Count<MissileController>());
        Assert.Contains("sound: EnemyDeathSound", output.ToString());
    }

    [Fact]
    public void BordersRemoveEnemiesWithoutScore()
    {
        Open("Game");
        string screen = Run("wait 5.1", "hit enemy GameBorders", "hit enemy BaseBorder");
        // Each border contact removes one of the ten enemies, leaving 8, with no score.
        Assert.Equal(8, Count<EnemyController>());
        Assert.Contains("Score \"SCORE: 0\"", screen);
    }

    [Fact]
    public void LevelTwoEnemiesFromWaveSevenTakeTwoHitsForFifteen()
    {
        Open("Game");
        // Wave index 6 still brings no level-two enemies; at index 7 a batch holds 8 ordinary ones
        // and 2 of level two.
        ReachWave(6);
        Run("wait 5.1");
        Assert.Equal(0, Enemies("enemy2"));
        ClearField();
        ReachWave(7);
        Run("wait 5.1");
        Assert.Equal(8, Enemies("enemy"));
        Assert.Equal(2, Enemies("enemy2"));
        // The first hit on a level-two enemy scores nothing and keeps it active; the second
        // removes it for 15.
        Assert.Contains("Score \"SCORE: 0\"", Run("touch", "hit playerFire enemy2"));
        Assert.Equal(2, Enemies("enemy2"));
        Assert.Contains("Score \"SCORE: 15\"", Run("hit playerFire enemy2"));
        Assert.Equal(1, Enemies("enemy2"));
        // One hit, then the game border: the reused enemy still takes two hits.
        Run("hit playerFire enemy2", "hit enemy2 GameBorders");
        ClearField();
        Run("wait 3");
        // Three hits: the reused level-two enemy needs two, scoring 15 + 15 = 30, and the third
        // hits the other one once, leaving it active.
        Assert.Contains("Score \"SCORE: 30\"", Run("hit playerFire enemy2 3"));
        Assert.Equal(1, Enemies("enemy2"));
    }
}

public class PowerUpTests : Play
{
    [Fact]
    public void DoubleFirePickupFallsPowersUpAndDrainsToPowerDown()
    {
        PowerUpManager manager = OpenWithPickup(0);
        Run("wait 0.5");
        Transform pickup = Find<PowerUpController>().transform;
        float top = pickup.position.y;
        Run("wait 0.5");
        // The pickup falls about 1 unit in 0.5 s.
        Assert.InRange(top - pickup.position.y, 0.9f, 1.1f);
        manager.doubleFireProb = 0f;
        Run("hit DoubleFire GameBorders");
        Assert.Equal(0, Count<PowerUpController>());
        manager.doubleFireProb = 1f;
        // The circle fill drops to 0.90 within the first frames after pickup, and the double-fire
        // indicator appears.
        Assert.Contains("PowerUpCircle 0.90 | DoubleFireIndicator", Run("wait 0.5", "hit player DoubleFire"));
        Assert.Contains("sound: PowerUp", output.ToString());
        Run("touch", "release");
        // Double fire launches two missiles at x -0.35 and 0.35.
        Assert.Equal(new[] { -0.35f, 0.35f }, MissilesX());
        Assert.Contains("DoubleFireIndicator", Run("wait 10"));
        // The power-up is still on after 10 s and gone by 12.5 s, and its end plays PowerDown.
        Assert.DoesNotContain("PowerUpCircle", Run("wait 2.5"));
        Assert.Contains("sound: PowerDown", output.ToString());
        Run("touch");
        // The single shot after power-down adds a missile at x 0 beside the two still flying.
        Assert.Equal(new[] { -0.35f, 0f, 0.35f }, MissilesX());
    }

    [Fact]
    public void LifePickupAddsLivesUpToFour()
    {
        OpenWithPickup(2);
        Assert.Contains("Life x4", Run("wait 0.5", "hit player PlayerHealth"));
        // A second life pickup at four lives keeps the count at 4.
        Assert.Contains("Life x4", Run("wait 0.5", "hit player PlayerHealth"));
        Assert.Equal(4, Find<PlayerController>().getLiveCount());
    }

    [Fact]
    public void BaseHealthOfferedOnlyAtHalfHealthAndRefills()
    {
        OpenWithPickup(3);
        Run("wait 1");
        // At full health no base pickup appears even though its probability is 1.
        Assert.Equal(0, Count<PowerUpController>());
        Find<GameManager>().setHealthBarValue(0.5f);
        Assert.Contains("HealthBar 0.50", Run("wait 0.5"));
        Run("hit player BaseHealth");
        // After the pickup the health bar is back at 1.
        Assert.Equal(1f, Find<GameManager>().getHealthBarValue());
    }

    [Fact]
    public void TripleFireOfferedFromWaveSeven()
    {
        OpenWithPickup(1);
        Run("wait 2");
        Assert.Equal(0, Count<PowerUpController>());
        ReachWave(7);
        Run("wait 0.5", "hit player TripleFire", "touch");
        // Triple fire launches missiles at x -0.45, 0 and 0.45.
        Assert.Equal(new[] { -0.45f, 0f, 0.45f }, MissilesX());
    }
}
