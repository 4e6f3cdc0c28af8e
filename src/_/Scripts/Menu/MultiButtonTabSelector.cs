/*
 * Pairs buttons with tabs by index. Clicking button i shows tab i, hides the other tabs and
 * disables button i, and an optional close button i hides tab i and enables its button again.
 * Awake checks that the arrays match in length. On a mismatch it logs an error and wires nothing,
 * and Start then skips selecting the first tab.
 */
using UnityEngine;
using UnityEngine.UI;


public class MultiButtonTabSelector : MonoBehaviour
{
    [SerializeField] private bool _autoSelectFirst = true;
    [SerializeField] private Button[] _buttons;
    [SerializeField] private GameObject[] _tabs;
    [SerializeField] private Button[] _closeButtons;

    private void Awake()
    {
        if (_buttons.Length != _tabs.Length)
        {
            Debug.LogError($"{name}: The number of buttons does not correspond to the number of tabs configured.");
            _autoSelectFirst = false;
            return;
        }

        if (_closeButtons.Length != 0 && _buttons.Length != _closeButtons.Length)
        {
            Debug.LogError($"{name}: The number of buttons does not correspond to the number of close buttons configured.");
            _autoSelectFirst = false;
            return;
        }

        for (int i = 0; i < _buttons.Length; i++)
        {
            int index = i; // Capture index for lambda
            _buttons[i].onClick.AddListener(() => SwitchTab(index));
            // An empty close-button array means there are no close buttons. Otherwise the check
            // above guarantees one close button for each button.
            if(_closeButtons.Length != 0)
            {
                _closeButtons[i].onClick.AddListener(() => CloseTab(index));
            }
        }
    }

    private void Start()
    {
        if (_autoSelectFirst)
        {
            // Start runs after every Awake, so the listeners are in place before the first tab is
            // shown.
            SwitchTab(0);
        }
    }

    private void SwitchTab(int index)
    {
        for (int i = 0; i < _tabs.Length; i++)
        {
            // With three tabs and index 1, tabs 0 and 2 are hidden and tab 1 is shown. Buttons 0
            // and 2 are enabled and button 1 is disabled.
            _tabs[i].SetActive(i == index);
            _buttons[i].interactable = (i != index);
        }
    }

    private void CloseTab(int index)
    {
        // Closing a tab leaves every tab hidden and does not touch the other buttons.
        _buttons[index].interactable = true;
        _tabs[index].SetActive(false);   
    }
}
