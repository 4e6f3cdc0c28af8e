/*
 * Returns to the main menu scene. When a loading screen exists it first fades in with a "Leaving
 * game..." message and loads the scene when the fade finishes; otherwise it loads at once.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class OfflineGameMenu : MonoBehaviour
{
    public void ReturnToMainMenu()
    {
        if (LoadingScreen.Instance == null)
        {
            SceneManager.LoadScene("Main Menu scene");
        }
        else
        {
            LoadingScreen.Instance.FadeIn("Leaving game...").setOnComplete(
                () => SceneManager.LoadScene("Main Menu scene")
            );
        }
    }
}
