/*
 * Saves the state of the Toggle on this object to PlayerPrefs as the string "true" or "false"
 * under the configured key, and restores it on each enable. The toggle's current state is the
 * default when nothing has been saved.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Toggle))]
public class PersistentToggle : MonoBehaviour
{
    [SerializeField] private string _propertyKey = "";
    private Toggle _toggle;

    private void Awake()
    {
        _toggle = GetComponent<Toggle>();

        if(string.IsNullOrEmpty(_propertyKey))
        {
            Debug.LogWarning("PersistentToggle/Start: Property key is not set for " + gameObject.name);
        }

        _toggle.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnEnable()
    {
        string valueString = PlayerPrefs.GetString(_propertyKey, _toggle.isOn ? "true" : "false");
        // Any stored string other than "true" turns the toggle off. Setting isOn here can fire
        // onValueChanged, which writes the same value back.
        _toggle.isOn = valueString == "true" ;
    }

    private void OnValueChanged(bool value)
    {
        PlayerPrefs.SetString(_propertyKey, value ? "true" : "false");
    }
}
