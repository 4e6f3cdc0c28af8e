/*
 * Shows the saved money amount in a text field, refreshing at start, when enabled, and after each
 * save while enabled.
 */
using TMPro;
using UnityEngine;

public class ShopBudgetPanel : MonoBehaviour
{
    [SerializeField] private TMP_Text _budgetText;
        
    private void Start()
    {
        UpdateFromSaveFile();
    }

    private void OnEnable()
    {
        SaveManager.Instance.SaveEvent.AddListener(UpdateFromSaveFile);
        UpdateFromSaveFile();
    }

    private void OnDisable()
    {
        // Unsubscribing keeps a disabled panel from being updated on save.
        SaveManager.Instance.SaveEvent.RemoveListener(UpdateFromSaveFile);
    }

    private void UpdateFromSaveFile()
    {
        _budgetText.text = SaveManager.Instance.Money.ToString();
    }
}
