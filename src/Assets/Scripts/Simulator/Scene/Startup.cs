using UnityEngine;
using UnityEngine.SceneManagement;

public class Startup : MonoBehaviour
{
    private void Start()
    {
        #if UNITY_STANDALONE_WIN || UNITY_EDITOR_WIN

        SetMinimumResolution();
        HandleCommanLineArguments();
        RunDataMigration();

        #endif

        LoadNextScene();
    }
    private void SetMinimumResolution()
    {
        Debug.Log("Initial screen size: " + Screen.width + "x" + Screen.height);
        if (Screen.width < 960 || Screen.height < 720)
        {
            Screen.SetResolution(1280, 720, Screen.fullScreen);
            Debug.Log("Sceen is  screen size: " + Screen.width + "x" + Screen.height);
        }
    }
    private void RunDataMigration()
    {
    }

    private void LoadNextScene()
    {
        SceneManager.LoadScene("Intro Video scene");
    }

    public void HandleCommanLineArguments()
    {
    }
}
