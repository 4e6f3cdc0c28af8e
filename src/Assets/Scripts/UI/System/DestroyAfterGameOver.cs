/*
 * Keeps its object alive across scene loads and destroys it on any later load of a scene with
 * build index 3 or lower. The first sceneLoaded callback it receives is skipped via
 * _isFirstTimeLoaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DestroyAfterGameOver : MonoBehaviour
{
    private bool _isFirstTimeLoaded = true;

    private void OnEnable()
    {
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.buildIndex <= 3 && !_isFirstTimeLoaded)
        {
            Destroy(gameObject);
        }
        _isFirstTimeLoaded = false;
    }
}
