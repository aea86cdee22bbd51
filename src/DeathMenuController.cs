using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Hides this panel and forwards restarts to GameManager, or loads the mainMenu scene by name.
/// </summary>
public class DeathMenuController : MonoBehaviour
{
    private GameManager gameManager;
    public string mainMenu;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void restartGame()
    {
        // Close the panel first; GameManager's reset then restores score, lives, player and
        // spawning.
        this.gameObject.SetActive(false);
        gameManager.setGameSettingsForRestart();
    }

    public void returnMainMenu()
    {
        SceneManager.LoadScene(mainMenu);
    }
}
