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
        if (!_standalone)
            gameObject.SetActive(false);
    }
}
