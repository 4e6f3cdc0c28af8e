/*
 * Asks GameServer for the latest version in a coroutine. On success it logs both versions and
 * shows a static news item with the update sprite if the running version is older. On failure it
 * hides the news panel.
 */
using TMPro;
using UnityEngine;

public class UpdateChecker : MonoBehaviour
{
    [SerializeField]
    private NewsPanel _newsPanel;
    [SerializeField]
    private Sprite _updateAvailableSprite;
    [SerializeField]
    private Sprite _offlineSprite;


    void Start()
    {
        StartCoroutine(GameServer.GetVersion((VersionDTO version) =>
        {
            Debug.Log("Current version: " + Application.version + "\n" + "Latest version: " + version.name);

            if (UpdateRequired(Application.version, version.name.ToString()))
            {
                _newsPanel.ShowStaticNews(
                    NewsDTO.CreateStaticNews(
                        "New version available!",
                        $"Version {version.name} of the game is available. Please update your application."
                    ),
                    _updateAvailableSprite
                );
            }
        },
        () =>
        {
            _newsPanel.HideNews();
        }));
    }

    /// <summary>
    /// When both strings parse as System.Version they are compared component by component, so
    /// "1.10" against "1.9" is newer and needs no update. If either fails to parse, a plain string
    /// comparison is used, so "1.10-beta" against "1.9" compares '1' with '9' and reports an
    /// update.
    /// </summary>
    private bool UpdateRequired(string currentVersion, string latestVersion)
    {
        if (System.Version.TryParse(currentVersion, out System.Version current) && System.Version.TryParse(latestVersion, out System.Version latest))
        {
            if (current >= latest)
            {
                return false;
            }
        }
        else if (currentVersion.CompareTo(latestVersion) >= 0)
        {
            return false;
        }

        Debug.Log("Update required!");
        return true;
    }
}
