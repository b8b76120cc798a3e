/*
 * Button handlers that load the game, credits or menu scene by name, or quit the application,
 * which Unity ignores in the editor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public void PlayGame()
    {
        SceneManager.LoadScene("Hospital");
    }
    public void QuitGame()
    {
        Debug.Log("QUIT");
        Application.Quit();
    }

    public void LoadCredits()
    {
        SceneManager.LoadScene("Credits");
    }

    public void BackToMain()
    {
        SceneManager.LoadScene("Menu");
    }
}
