/*
 * Loads the scene at build index 0 or 1, or quits the application, on request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour
{
    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene(0);
    }
    
    public void PlayGame()
    {
        SceneManager.LoadScene(1);
    }
    
    
    public void Quit()
    {
        Application.Quit();
    }
}
