/*
 * Controls the player ship. Device tilt moves it sideways within the screen limits, and pressing
 * mouse button 0 fires pooled missiles in one of three patterns. Enemy hits cost lives, while
 * trigger-tagged pickups change the fire type, the lives or the health bar. GameManager watches
 * getLiveCount to draw the life icons and calls setGameSettingsForRestart, which reactivates the
 * ship after it deactivated itself on a hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private Vector3 acceleration;
    private Rigidbody2D playerRb;
    public float speed;
    private float screenSideLimit = 4.11f;
    public GameObject missilePrefab;
    public float firingSpeed = 3f;
    public float firingCooldownDuration = 0.51f;
    private bool fired;

    private int liveCount = 3;
    private float cooldownTimer;
    public ObjectPooler explosionPool;
    public ObjectPooler missilePool;
    public GameObject damagedPlayer;
    private GameManager gameManager;
    public Transform playerDefaultTransform;
    private GameObject missile1;
    private GameObject missile2;
    private GameObject missile3;
    private PowerUpManager powerUpManager;
    private int fireType = 1;
    private AudioManager audioManager;


    // Start is called before the first frame update
    void Start()
    {
        playerRb = GetComponent<Rigidbody2D>();
        liveCount = 3;
        gameManager = FindObjectOfType<GameManager>();
        gameManager.setHealthBarValue(1f);
        powerUpManager = FindObjectOfType<PowerUpManager>();
        audioManager = FindObjectOfType<AudioManager>();

    }

    // Update is called once per frame
    void Update()
    {
        cooldownTimer -= Time.deltaTime;

        // fired stays true until the button is released, so holding it fires a single shot; a new
        // press fires only once firingCooldownDuration, 0.51 s by default, has passed since the
        // last shot.
        if (Input.GetMouseButton(0))
        {
            if (cooldownTimer <= 0f && !fired)
            {
                fired = true;
                cooldownTimer = firingCooldownDuration;
                fireMissile(transform.position, fireType);
                audioManager.Play("FireMissileSound");
            }
        }
        else
        {
            fired = false;
        }
    }

    void FixedUpdate()
    {
        acceleration = Input.acceleration;
        playerRb.velocity = new Vector2(Input.GetAxis("Horizontal") * speed, Input.GetAxis("Vertical") * speed);
        // The velocity kept is device tilt on x times speed, with y held at 0.
        playerRb.velocity = new Vector2(acceleration.x * speed, 0f);

        // Clamping keeps x within -4.11 to 4.11; for example, a ship at 4.3 is set back to 4.11.
        if (transform.position.x < -screenSideLimit)
        {
            transform.position = new Vector3(-screenSideLimit, transform.position.y, transform.position.z);
        }
        else if (transform.position.x > screenSideLimit)
        {
            transform.position = new Vector3(screenSideLimit, transform.position.y, transform.position.z);
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "enemyFire" || other.gameObject.tag == "enemy")
        {
            gameObject.SetActive(false);
            // Lives go 3, 2, 1, 0, with a damage animation each time; a hit taken at 0 explodes
            // the ship and opens the death menu, so a fresh ship survives three hits and dies on
            // the fourth.
            if(liveCount > 0)
            {
                liveCount--;
                getDamage(gameObject.transform.position);
            }
            else
            {
                explode(gameObject.transform.position);
                gameManager.showDeathMenu();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "DoubleFire")
        {
            // Each pickup clears the power-up manager's isAnyPowerUpActive flag, and fire types 2
            // and 3 also mark the player as holding a power.
            setFireType(2);
            powerUpManager.setIsPlayerHasActivePower(true);
            powerUpManager.setIsAnyPowerUpActive(false);
        }
        else if (other.tag == "TripleFire")
        {
            setFireType(3);
            powerUpManager.setIsPlayerHasActivePower(true);
            powerUpManager.setIsAnyPowerUpActive(false);
        }
        else if (other.tag == "PlayerHealth")
        {
            // Lives are capped at 4, which matches the cap GameManager uses for the icons.
            if(liveCount < 4)
            {
                liveCount++;
            }
            powerUpManager.setIsAnyPowerUpActive(false);
        }
        else if (other.tag == "BaseHealth")
        {
            gameManager.setHealthBarValue(1f);
            powerUpManager.setIsAnyPowerUpActive(false);
        }
    }

    private void explode(Vector3 position)
    {
        GameObject explosion = explosionPool.GetPooledObject();
        explosion.transform.position = position;
        explosion.SetActive(true);
        explosion.GetComponent<Animator>().Play("ExplosionAnimation");
    }

    /// <summary>
    /// EnemyController reaches this through a search that includes inactive objects and uses the
    /// pool for its own explosions.
    /// </summary>
    public ObjectPooler getExplosionPooler()
    {
        return explosionPool;
    }

    private void fireMissile(Vector3 position, int type)
    {
        // Every pattern fires straight up at firingSpeed: type 1 fires one missile at the ship,
        // type 2 fires two at x ± 0.35, and type 3 fires three at x - 0.45, x and x + 0.45; any
        // other value fires nothing.
        switch (type)
        {
            case 1:
                
                missile1 = missilePool.GetPooledObject();
                missile1.transform.position =  position;
                missile1.SetActive(true);
                missile1.GetComponent<Rigidbody2D>().velocity = new Vector2(0, firingSpeed);
                break;
            case 2:
                
                missile1 = missilePool.GetPooledObject();
                missile1.SetActive(true);
                missile2 = missilePool.GetPooledObject();
                missile2.SetActive(true);
                missile1.transform.position = new Vector3(position.x - 0.35f, position.y, position.z);
                missile2.transform.position = new Vector3(position.x + 0.35f, position.y, position.z);
                missile1.GetComponent<Rigidbody2D>().velocity = new Vector2(0, firingSpeed);
                missile2.GetComponent<Rigidbody2D>().velocity = new Vector2(0, firingSpeed);
                break;
            case 3:
                missile1 = missilePool.GetPooledObject();
                missile1.SetActive(true);
                missile2 = missilePool.GetPooledObject();
                missile2.SetActive(true);
                missile3 = missilePool.GetPooledObject();
                missile3.SetActive(true);
                missile1.transform.position = new Vector3(position.x - 0.45f, position.y, position.z);
                missile2.transform.position = new Vector3(position.x + 0.45f, position.y, position.z);
                missile3.transform.position = new Vector3(position.x, position.y, position.z);
                missile1.GetComponent<Rigidbody2D>().velocity = new Vector2(0, firingSpeed);
                missile2.GetComponent<Rigidbody2D>().velocity = new Vector2(0, firingSpeed);
                missile3.GetComponent<Rigidbody2D>().velocity = new Vector2(0, firingSpeed);
                break;
        }
        
    }

    private void getDamage(Vector3 position)
    {
        // damagedPlayer is a separate object placed where the ship was, because the ship itself
        // has just been deactivated.
        damagedPlayer.transform.position = position;
        damagedPlayer.SetActive(true);
        damagedPlayer.GetComponent<Animator>().Play("PlayerDamageAnimation");
    }

    public void setActivate(bool state)
    {
        gameObject.SetActive(state);
    }

    public int getLiveCount()
    {
        return liveCount;
    }

    public void setGameSettingsForRestart()
    {
        liveCount = 3;
        gameObject.transform.position = playerDefaultTransform.position;
        setDefaultFireType();
        gameObject.SetActive(true);
    }

    private void setFireType(int type)
    {
        fireType = type;
        // Fire type 2 maps to indicator index 0 and type 3 to index 1.
        powerUpManager.activatePowerUpIndicator(type - 2);
    }

    private IEnumerator disablePowerUp(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        fireType = 1;
        powerUpManager.setIsPlayerHasActivePower(false);
    }
    public void setDefaultFireType() //for double and triple damaged powerUps
    {
        fireType = 1;
    }
}
