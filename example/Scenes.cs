// The host's scene data: builds "MainMenu" and "Game" in code, with the objects, tags, inspector
// fields and animation clips that src/ reads, in place of the engine's scene files.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Any other name builds nothing, which leaves an empty scene, because Engine.Load has already
    /// cleared the objects.
    /// </summary>
    public static void Build(string scene)
    {
        if (scene == "MainMenu")
        {
            MainMenu();
        }
        else if (scene == "Game")
        {
            Game();
        }
    }

    static void MainMenu()
    {
        // The menu's AudioManager has no sources, so any Play call on it finds nothing to play.
        Add<AudioManager>("AudioManager").sounds = new AudioSource[0];
        Add<LeaderboardsController>("LeaderboardsController").leaderboardId = "HighScore";
        MainMenuController menu = Add<MainMenuController>("MainMenu");
        menu.playGameLevel = "Game";
        menu.buttonImages = new[] { Add<Image>("SoundOffImage"), Add<Image>("SoundOnImage") };
        // All four buttons start non-interactable, so Screen marks each one "locked" until
        // something sets interactable back to true.
        Add<GameStartController>("GameStart").menuButtons = new[] { "PlayButton", "HighScoreButton", "SoundButton", "QuitButton" }
            .Select(name => { Button button = Add<Button>(name); button.interactable = false; return button; }).ToArray();
    }

    static void Game()
    {
        // The missile is an inactive trigger body that serves only as the pool's template; its
        // clones are what appear in play.
        GameObject missile = Body("Missile", "playerFire", true, false);
        missile.AddComponent<MissileController>();
        // The explosion's clip lasts 0.5 s, which is 25 frames at 0.02 s, and its end only hides
        // the object.
        GameObject explosion = Clip(Make("Explosion", active: false), "ExplosionAnimation", 0.5f, self => { });
        GameObject enemy = Enemy("Enemy", "enemy");
        GameObject enemyLvl2 = Enemy("EnemyLvl2", "enemy2");

        // The player is an active body with a solid, non-trigger collider, starting at y = -4, the
        // same height as PlayerDefaultPosition below.
        PlayerController player = Body("Player", "player", false, true).AddComponent<PlayerController>();
        player.transform.position = new Vector3(0f, -4f);
        player.speed = 5f;
        // After 0.4 s (20 frames) the damage clip hides itself and then calls setActivate(true) on
        // the player.
        player.damagedPlayer = Clip(Make("DamagedPlayer", active: false), "PlayerDamageAnimation", 0.4f, self => player.setActivate(true));
        player.playerDefaultTransform = Make("PlayerDefaultPosition", y: -4f).transform;
        // Pool sizes: 10 missiles, 10 explosions, 20 enemies and 5 level-two enemies.
        player.missilePool = Pool("MissilePool", missile, 10);
        player.explosionPool = Pool("ExplosionPool", explosion, 10);

        EnemyGenerator generator = Add<EnemyGenerator>("EnemyGenerator");
        generator.enemySpawnPoint = Make("EnemySpawnPoint", y: 6f);
        generator.enemyPool = Pool("EnemyPool", enemy, 20);
        generator.enemyLvl2Pool = Pool("EnemyLvl2Pool", enemyLvl2, 5);

        PowerUpManager powerUps = Add<PowerUpManager>("PowerUpManager");
        // Each pickup's tag also serves as its object name, so "hit player DoubleFire" finds it by
        // tag; the pickups are inactive trigger bodies.
        powerUps.powerUps = new[] { "DoubleFire", "TripleFire", "PlayerHealth", "BaseHealth" }
            .Select(tag => Body(tag, tag, true, false).AddComponent<PowerUpController>()).ToArray();
        powerUps.powerUpSpawnPoint = Make("PowerUpSpawnPoint", y: 5f).transform;
        powerUps.powerUpIndicatorCircle = Add<Image>("PowerUpCircle", false);
        powerUps.powerUpIndicators = new[] { Add<Image>("DoubleFireIndicator", false), Add<Image>("TripleFireIndicator", false) };

        GameManager gameManager = Add<GameManager>("GameManager");
        generator.gameManager = gameManager;
        // Four Life images are made but only the first three are active, so a fresh game shows
        // "Life x3".
        gameManager.liveImages = Enumerable.Range(0, 4).Select(index => Add<Image>("Life", index < 3)).ToArray();
        gameManager.scoreText = Add<Text>("Score");
        gameManager.scoreText.text = "SCORE: 0";
        gameManager.healthBar = Add<Image>("HealthBar");
        gameManager.waveText = Add<Text>("WaveText", false);
        gameManager.deathPanel = Add<DeathMenuController>("DeathPanel", false);
        gameManager.deathPanel.mainMenu = "MainMenu";
        // The Image is added only so that Screen lists DeathPanel; the panel starts inactive.
        gameManager.deathPanel.gameObject.AddComponent<Image>();
        gameManager.deathScoreText = Add<Text>("DeathScore");
        gameManager.highestScoreText = Add<Text>("HighestScore");
        // The assignment chain parents both score texts to the panel, so they count as inactive in
        // the hierarchy while the panel is hidden, even though their own activeSelf is true.
        gameManager.deathScoreText.transform.parent = gameManager.highestScoreText.transform.parent = gameManager.deathPanel.transform;

        GameObject audio = Make("AudioManager");
        // Every source sits on the one AudioManager object, and each clip's name is the key that
        // AudioManager.Play matches.
        audio.AddComponent<AudioManager>().sounds = new[] { "EnemyDeathSound", "FireMissileSound", "PowerUp", "PowerDown" }
            .Select(name => { AudioSource source = audio.AddComponent<AudioSource>(); source.clip = new AudioClip { name = name }; return source; }).ToArray();
        Add<AdsController>("AdsController").gameId = "game";
        // The game and base borders are solid; a contact with an enemy's solid collider therefore
        // sends OnCollisionEnter2D, while the trigger MissileBorder makes its contacts
        // OnTriggerEnter2D.
        Add<Collider2D>("GameBorders").tag = "GameBorders";
        Add<Collider2D>("BaseBorder").tag = "BaseBorder";
        Collider2D missileBorder = Add<Collider2D>("MissileBorder");
        missileBorder.tag = "MissileBorder";
        missileBorder.isTrigger = true;
    }

    static GameObject Make(string name, string tag = "Untagged", bool active = true, float y = 0f)
    {
        // Only y is set; x and z stay 0.
        GameObject gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.position = new Vector3(0f, y);
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// Each call creates a new object with this name that holds a Transform and the one component
    /// T.
    /// </summary>
    static T Add<T>(string name, bool active = true) where T : Component, new()
    {
        return Make(name, active: active).AddComponent<T>();
    }

    static GameObject Body(string name, string tag, bool trigger, bool active)
    {
        GameObject gameObject = Make(name, tag, active);
        gameObject.AddComponent<Rigidbody2D>();
        gameObject.AddComponent<Collider2D>().isTrigger = trigger;
        return gameObject;
    }

    // Enemies are turned to move down the screen.
    static GameObject Enemy(string name, string tag)
    {
        GameObject enemy = Body(name, tag, false, false);
        enemy.AddComponent<EnemyController>().speed = 1f;
        enemy.transform.up = new Vector3(0f, -1f);
        return enemy;
    }

    // The clip's animation event hides the object at its end, then does what the clip adds.
    static GameObject Clip(GameObject gameObject, string clip, float length, Action<GameObject> end)
    {
        gameObject.AddComponent<Animator>().clips[clip] = (length, self => { self.SetActive(false); end(self); });
        return gameObject;
    }

    static ObjectPooler Pool(string name, GameObject prefab, int amount)
    {
        // The prefab and size go into the component's fields before any frame runs, so they are in
        // place when the pool's Awake or Start is called.
        ObjectPooler pool = Add<ObjectPooler>(name);
        pool.pooledObjcet = prefab;
        pool.pooledAmount = amount;
        return pool;
    }
}
