/*
 * Moves a pooled power-up straight down at 2 units per second and removes it when it leaves
 * through the game borders or reaches the player, whose own trigger applies the pickup.
 */
using UnityEngine;

public class PowerUpController : MonoBehaviour
{
    private Rigidbody2D rb;
    private float powerUpDropSpeed = 2f;
    private PowerUpManager powerUpManager;
    private AudioManager audioManager;

    // Start is called before the first frame update
    void Start()
    {

        rb = GetComponent<Rigidbody2D>();
        powerUpManager = FindObjectOfType<PowerUpManager>();
        audioManager = FindObjectOfType<AudioManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void FixedUpdate()
    {
        rb.velocity = new Vector2(0f, -powerUpDropSpeed);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "GameBorders")
        {
            gameObject.SetActive(false);
            // FindObjectsOfType counts only active objects, and this one was just deactivated, so
            // 0 means no other power-up is still falling.
            if(FindObjectsOfType<PowerUpController>().Length == 0)
            {
                powerUpManager.setIsAnyPowerUpActive(false);
            }
        }

        if(other.tag == "player")
        {
            gameObject.SetActive(false);
            audioManager.Play("PowerUp");
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "GameBorders")
        {
            gameObject.SetActive(false);
        }
    }
}
