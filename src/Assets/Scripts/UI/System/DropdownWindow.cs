/*
 * Uses its Toggle as a collapsible section header. On shows the open graphic and every child
 * object, and off shows the closed graphic and hides them. The listener fires only on changes, so
 * the starting layout comes from the scene.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class DropdownWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject _openGraphics, _closedGraphics;
    [SerializeField]
    private GameObject[] _children;

    private void Awake()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(OnToggle);
    }

    private void OnToggle(bool isOn)
    {
        _openGraphics.SetActive(isOn);
        _closedGraphics.SetActive(!isOn);

        for (int i = 0; i < _children.Length; i++)
        {
            _children[i].SetActive(isOn);
        }
    }
}
