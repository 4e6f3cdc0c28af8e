/*
 * Deactivates its GameObject in Awake when the flag for the current runtime platform is off.
 */
using UnityEngine;

public class PlatformDependentElement : MonoBehaviour
{
    [Header("Supported Platforms")]
    public bool _standalone = true;
    public bool _web = true;
    public bool _android = true;
    public bool _ios = true;

    private void Awake()
    {
        // Any platform other than WebGL, Android or iPhone, including the editor, uses
        // _standalone.
        bool supported = Application.platform == RuntimePlatform.WebGLPlayer ? _web
            : Application.platform == RuntimePlatform.Android ? _android
            : Application.platform == RuntimePlatform.IPhonePlayer ? _ios
            : _standalone;
        if (!supported)
            gameObject.SetActive(false);
    }
}
