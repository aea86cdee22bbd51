using UnityEngine;

public class MissileController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// A missile stops at the missile border or on an "enemy" tag; other tags pass through here.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "MissileBorder" || other.tag == "enemy")
        {
            gameObject.SetActive(false);
        }
    }
}
