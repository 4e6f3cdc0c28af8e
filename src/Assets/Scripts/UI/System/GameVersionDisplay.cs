/*
 * Shows the application version, prefixed with "v", in a text element.
 */
using TMPro;
using UnityEngine;

public class GameVersionDisplay : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private TMP_Text _versionText;

    #endregion

    /// <summary>
    /// Runs in the editor when the component is added or reset, and fills the text reference from
    /// the same object.
    /// </summary>
    private void Reset()
    {
        _versionText = GetComponent<TMP_Text>();
    }

    private void Start()
    {
        _versionText.text = $"v{Application.version}";
    }
}
