/*
 * Moves a pooled enemy forward under a constant force and decides what happens when it is shot or
 * hits something. Player fire removes a plain enemy in one hit for 10 points, while one tagged
 * "enemy2" needs two hits and gives 15. Each removal deactivates the object so its pool can reuse
 * it and plays an explosion taken from the player's explosion pool. Kills also update the shared
 * GameManager score.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public float speed;
    private Rigidbody2D enemyRb;
    private ObjectPooler explosionPool;
    private GameManager gameManager;
    private AudioManager audioManager;
    private int shotCount;
    private int killPoint = 10;

    // Start is called before the first frame update
    void Start()
    {
        enemyRb = GetComponent<Rigidbody2D>();
        // The true argument lets FindObjectOfType return the PlayerController even while the
        // player object is inactive, as PlayerController makes it on every hit.
        explosionPool = FindObjectOfType<PlayerController>(true).getExplosionPooler();
        gameManager = FindObjectOfType<GameManager>();
        audioManager = FindObjectOfType<AudioManager>();
        shotCount = 0;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void FixedUpdate()
    {
        // Force is added every physics step along the enemy's own up direction, so it keeps
        // speeding up unless drag on the Rigidbody2D limits it.
        enemyRb.AddForce(gameObject.transform.up * speed);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "playerFire")
        {
            if (gameObject.tag == "enemy2")
            {
                // shotCount counts earlier hits: the first hit only explodes and raises it to 1,
                // and the second hit resets it to 0 before deactivating, so a reused pooled object
                // starts fresh.
                if (shotCount == 1)
                {
                    shotCount = 0;
                    gameObject.SetActive(false);
                    explode(gameObject.transform.position);
                    gameManager.addScore(killPoint + 5);
                    gameManager.setScoreText();
                    audioManager.Play("EnemyDeathSound");

                }
                else
                {
                    explode(gameObject.transform.position);
                    shotCount++;

                }
            }
            else
            {

                gameObject.SetActive(false);
                explode(gameObject.transform.position);
                gameManager.addScore(killPoint);
                gameManager.setScoreText();
                audioManager.Play("EnemyDeathSound");
            }
                    
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "GameBorders")
        {
            // Leaving through the game borders gives no points and no sound; shotCount is reset
            // here because Start, which also zeroes it, runs only once per pooled object.
            shotCount = 0;
            gameObject.SetActive(false);
            explode(gameObject.transform.position);
        }
        else if (other.gameObject.tag == "player" || other.gameObject.tag == "BaseBorder")
        {
            shotCount = 0;
            gameObject.SetActive(false);
            explode(gameObject.transform.position);
            audioManager.Play("EnemyDeathSound");
        }
    }

    private void explode(Vector3 position)
    {
        GameObject explosion = explosionPool.GetPooledObject();
        explosion.transform.position = position;
        explosion.SetActive(true);
        explosion.GetComponent<Animator>().Play("ExplosionAnimation");
    }

    public void resetShotCount()
    {
        shotCount = 0;
    }
}
