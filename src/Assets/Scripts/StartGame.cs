/*
 * Switches to the GameScene scene when LoadGame is called; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGame : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void LoadGame()
    {
        SceneManager.LoadScene("GameScene");
    }
}
