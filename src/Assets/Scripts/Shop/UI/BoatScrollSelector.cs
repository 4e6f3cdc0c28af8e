/*
 * Drives the boat carousel in the shop: it steps through the saved boats plus one extra "new boat"
 * slot kept at index -1. Next and previous wrap through that slot. Selecting a real boat updates
 * the counters, the slider and the name field, then asks ShopManager to show the boat. The -1 slot
 * hides the preview and offers a create button, limited by ShopManager.MaxBoatCount. Creating or
 * editing a boat activates the category selector and deactivates this panel. The selected index is
 * written back to SaveManager on ready, edit and delete.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BoatScrollSelector : MonoBehaviour
{
    [SerializeField] private Button _previousButton;
    [SerializeField] private Button _nextButton;
    [SerializeField] private Button _editButton;
    [SerializeField] private Button _readyButton;
    [SerializeField] private Button _newBoatButton;
    [SerializeField] private Button _deleteButton;
    [SerializeField] private GameObject _photoModeButtons;
    [SerializeField] private TMP_InputField _boatNameInputField;
    [SerializeField] private ShopItemCategoryScrollSelector _categorySelector;
    [SerializeField] private ShopStatisticsPanel _statisticsPanel;
    [SerializeField] private TMP_Text _boatCountText;
    [SerializeField] private TMP_Text _selectedBoatIndexText;
    [SerializeField] private DottedSlider _selectedBoatIndexSlider;
    [SerializeField] private GameObject _selectedBoatIndexSliderHandel;
    [SerializeField] private RaceColors _raceColors;

    /// <summary>
    /// Ranges from -1 to Boats.Count - 1. The value -1 stands for the "new boat" slot, not for a
    /// boat.
    /// </summary>
    private int _selectedIndex;

    /// <summary>
    /// This listener is registered in Awake, before Start runs, unlike the other button listeners.
    /// </summary>
    private void Awake() {
        _readyButton.onClick.AddListener(SaveSelectedIndex);
    }

    void Start()
    {
        _previousButton.onClick.AddListener(SelectPrevious);
        _nextButton.onClick.AddListener(SelectNext);
        _editButton.onClick.AddListener(EditSelected);
        _newBoatButton.onClick.AddListener(CreateNewBoat);
        _deleteButton.onClick.AddListener(OnDeletePressed);

        _boatNameInputField.onEndEdit.AddListener(SaveBoatName);

        // Indexes Boats with the saved value, so the stored index has to point at an existing
        // boat.
        _selectedIndex = SaveManager.Instance.SelectedBoatIndex;
        SelectBoat(SaveManager.Instance.Boats[_selectedIndex]);

        _categorySelector.gameObject.SetActive(false);
        SetButtonStates();
    }

    /// <summary>
    /// Delete is disabled when only one boat remains. The delete and photo mode buttons are hidden
    /// on the -1 slot.
    /// </summary>
    private void SetButtonStates()
    {
        _deleteButton.interactable = SaveManager.Instance.Boats.Count > 1;
        _deleteButton.gameObject.SetActive(_selectedIndex > -1);
        _photoModeButtons.SetActive(_selectedIndex > -1);
    }

    /// <summary>
    /// Example with 3 boats: from index 0 it moves to -1, the new-boat slot. One more step gives
    /// -2, which wraps to index 2.
    /// </summary>
    private void SelectPrevious()
    {
        _selectedIndex--;
        
        List<BoatData> boats = SaveManager.Instance.Boats;

        if (_selectedIndex < -1)
        {
            _selectedIndex = boats.Count - 1;
        }

        if (_selectedIndex == -1)
        {
            ShowNewBoatMenu();
        }
        else
        {
            SelectBoat(boats[_selectedIndex]);
        }

        SetButtonStates();
    }

    /// <summary>
    /// Example with 3 boats: from index 2 it moves to 3, which is not below the count, so it
    /// becomes -1. The next step goes to 0.
    /// </summary>
    private void SelectNext()
    {
        _selectedIndex++;

        List<BoatData> boats = SaveManager.Instance.Boats;

        if (_selectedIndex >= boats.Count)
        {
            _selectedIndex = -1;
        }

        if (_selectedIndex == -1)
        {
            ShowNewBoatMenu();
        }
        else
        {
            SelectBoat(boats[_selectedIndex]);
        }

        SetButtonStates();
    }

    /// <summary>
    /// The index text is one-based: index 1 of 3 boats shows "2/3". When isNew is true the
    /// navigation buttons are left as they are.
    /// </summary>
    private void SelectBoat(BoatData boat, bool isNew = false)
    {
        int count = SaveManager.Instance.Boats.Count;
        _editButton.gameObject.SetActive(true);
        _boatNameInputField.gameObject.SetActive(true);

        _boatCountText.text = count.ToString() + "/" + ShopManager.MaxBoatCount;
        _boatCountText.color = _raceColors.LightTextColor;

        _selectedBoatIndexText.text = (_selectedIndex + 1).ToString() + "/" + count.ToString();

        _selectedBoatIndexSliderHandel.SetActive(true);
        _selectedBoatIndexSlider.SetRange(1, count);
        _selectedBoatIndexSlider.SetValue(_selectedIndex + 1);
        _newBoatButton.gameObject.SetActive(false);
        _boatNameInputField.text = boat.Name;

        ShopManager.Instance.SelectBoat(boat);
        _statisticsPanel.ConfirmValues();
        if (!isNew) {
            ShopManager.Instance.EnableNavigationButtons();
        }
    }

    private void ShowNewBoatMenu()
    {
        _editButton.gameObject.SetActive(false);
        _boatNameInputField.gameObject.SetActive(false);
        
        // Shows one past the count, for example "4/3" with 3 boats, to mark the slot after the
        // last boat.
        _selectedBoatIndexText.text = (SaveManager.Instance.Boats.Count + 1).ToString() + "/" + SaveManager.Instance.Boats.Count.ToString();
        _selectedBoatIndexSliderHandel.SetActive(false);

        // A boat can be created only while the count is below ShopManager.MaxBoatCount. Otherwise
        // the count text uses the error colour and the create button is disabled.
        bool caneCreateMore = SaveManager.Instance.Boats.Count < ShopManager.MaxBoatCount;

        if (caneCreateMore)
        {
            _boatCountText.color = _raceColors.LightTextColor;
        }
        else
        {
            _boatCountText.color = _raceColors.ErrorTextColor;
        }

        _newBoatButton.gameObject.SetActive(true);
        _newBoatButton.interactable = caneCreateMore;

        ShopManager.Instance.HidePreview();
        ShopManager.Instance.DisableNavigationButtons();
        _statisticsPanel.ConfirmValues();
    }

    /// <summary>
    /// The selected index is set to the last entry only after the new boat has been created. The
    /// panel is deactivated last, after the carousel state has been updated.
    /// </summary>
    private void CreateNewBoat()
    {
        _categorySelector.gameObject.SetActive(true);
        
        BoatData data = ShopManager.Instance.CreateNewBoat();
        _categorySelector.InitializeHullSelection();

        _selectedIndex = SaveManager.Instance.Boats.Count - 1;
        SelectBoat(data, true);

        SetButtonStates();
        
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The boat is deleted only if the user confirms in the popup.
    /// </summary>
    private void OnDeletePressed() {
        string boatName = _boatNameInputField.text;
        MenuPopup.Instance.Show(
            "Delete boat",
            "Are you sure you want to delete " + boatName + "?",
            "Delete",
            () => DeleteBoat(),
            "Cancel"
        );
    }
    
    /// <summary>
    /// After removal, SelectPrevious moves to the slot before the deleted one. Deleting index 2 of
    /// 3 lands on index 1, while deleting index 0 lands on the -1 slot. That resulting index is
    /// then saved.
    /// </summary>
    public void DeleteBoat()
    {
        SaveManager.Instance.DeleteBoatAtIndex(_selectedIndex);
        SelectPrevious();
        SetButtonStates();
        SaveSelectedIndex();
    }

    /// <summary>
    /// The index is saved before the category selector takes over, so the editor works on the boat
    /// shown here.
    /// </summary>
    private void EditSelected()
    {
        SaveSelectedIndex();
        
        _categorySelector.gameObject.SetActive(true);
        _categorySelector.Initialize();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Renames only a real boat. On the -1 slot the name is ignored.
    /// </summary>
    private void SaveBoatName(string boatName)
    {
        if (_selectedIndex != -1)
        {
            SaveManager.Instance.RenameBoat(_selectedIndex, boatName);
        }
    }

    private void SaveSelectedIndex()
    {
        SaveManager.Instance.SaveSelectedBoatIndex(_selectedIndex);
    }
}
