/*
 * Shows the guide arrow's mesh renderer only for non-spectators whose saved preference allows it,
 * checking at Start and on every GameManager.SettingsChangedEvent while enabled.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;

public class GuideArrowSettings : MonoBehaviour
{
    private MeshRenderer _renderer;

    [SerializeField] private MeshFilter _minimapMeshFilter;

    private void Awake()
    {
        _renderer = GetComponent<MeshRenderer>();
        // Falls back to this object's own MeshFilter when none is assigned; GetMeshFilter hands it
        // out.
        if(_minimapMeshFilter == null)
        {
            _minimapMeshFilter = GetComponent<MeshFilter>();
        }
    }

    private void Start()
    {
        RefreshSettings();
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps disabled arrows from
        // reacting to settings changes.
        GameManager.SettingsChangedEvent += RefreshSettings;
    }

    private void OnDisable()
    {
        GameManager.SettingsChangedEvent -= RefreshSettings;
    }

    public MeshFilter GetMeshFilter() => _minimapMeshFilter;

    private void RefreshSettings()
    {
        bool isSpectator = PlayerUtility.GetLocalPlayer().IsSpectator();
        bool showArrow = PlayerPrefsUtility.GetShowGuideArrow();
        _renderer.enabled = !isSpectator && showArrow;
    }
}
