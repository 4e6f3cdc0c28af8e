/*
 * Shows one category's items at a time and lets the player step through them, preview each on the
 * boat, confirm one, or buy a locked one. The category selector drives it through
 * InitializeWithCategory. Every change of selection ends in PreviewSelectedItem, which redraws the
 * panel from _selectedIndex and _confirmedIndex. Confirmed choices live in ShopManager, and money
 * and purchases live in SaveManager. Hull choice is a special mode: once a hull is picked, it
 * confirms that hull's first parts and hands over to the color category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemScrollSelector : MonoBehaviour
{
    [SerializeField] private ShopItemCategoryScrollSelector _categorySelector;
    [SerializeField]
    private Button _previousButton;
    [SerializeField]
    private Button _nextButton;
    [SerializeField]
    private GameObject _selectedIndicator;
    [SerializeField]
    private Button _confirmButton;
    [SerializeField]
    private Button _unlockButton;
    [SerializeField]
    private Button _selectHullButton;
    [SerializeField]
    private Image _iconImage;
    [SerializeField]
    private TMP_Text _nameText;
    [SerializeField]
    private TMP_Text _descriptionText;
    [SerializeField]
    private TMP_Text _indexerText;
    [SerializeField]
    private DottedSlider _indexerSlider;
    [SerializeField]
    private Image _lockIcon;
    [SerializeField]
    private GameObject _pricePanel;
    [SerializeField]
    private TMP_Text _priceText;
    [SerializeField]
    private ShopBoatBuilder _boatBuilder;
    [SerializeField]
    private ShopStatisticsPanel _statisticsPanel;
    [SerializeField]
    private AudioClip _unlockSound;

    private ShopItemCategory _selectedCategory;
    /// <summary>
    /// Holds the category's available items; _selectedIndex is the previewed entry and
    /// _confirmedIndex the one ShopManager holds as confirmed.
    /// </summary>
    private IList<ShopItem> _items = new List<ShopItem>();
    private int _selectedIndex;
    private int _confirmedIndex;

    private void Start()
    {
        _previousButton.onClick.AddListener(SelectPrevious);
        _nextButton.onClick.AddListener(SelectNext);
        _confirmButton.onClick.AddListener(ConfirmSelection);
        _selectHullButton.onClick.AddListener(SelectHull);
        _unlockButton.onClick.AddListener(OnUnlockPressed);
    }

    /// <summary>
    /// Before switching, the boat is rebuilt with the previous category's confirmed item, so an
    /// unconfirmed preview does not stay on it. The new category's confirmed item must be among its
    /// available items; otherwise IndexOf gives -1 and the preview's indexing throws.
    /// </summary>
    public void InitializeWithCategory(ShopItemCategory category)
    {
        if (_items != null && _items.Count > 0)
        {
            _boatBuilder.UpdateSingleItem(_items[_confirmedIndex]);
            _statisticsPanel.ConfirmValues();
        }
        
        _selectedCategory = category;
        _items.Clear();
        _items.AddRange(ShopManager.Instance.GetAvailableItemsByCategory(category));

        ShopItem confirmedItem = ShopManager.Instance.ConfirmedItems[category];
        _confirmedIndex = _items.IndexOf(confirmedItem);
        _selectedIndex = _confirmedIndex;
        
        PreviewSelectedItem();
    }

    public ShopItem GetSelectedItem()
    {
        return _items[_selectedIndex];
    }

    /// <summary>
    /// The button states are set after InitializeWithCategory because its preview step sets them
    /// too; other navigation stays disabled until a hull is picked.
    /// </summary>
    public void InitializeWithHull()
    {
        InitializeWithCategory(ShopItemCategory.Hull);
        _selectHullButton.gameObject.SetActive(true);
        _confirmButton.gameObject.SetActive(false);
        ShopManager.Instance.DisableNavigationButtons();
    }

    private void SelectNext()
    {
        _selectedIndex++;

        if (_selectedIndex >= _items.Count)
        {
            _selectedIndex = 0;
        }
        
        PreviewSelectedItem();
    }

    private void SelectPrevious()
    {
        _selectedIndex--;

        if (_selectedIndex < 0)
        {
            _selectedIndex = _items.Count - 1;
        }
        
        PreviewSelectedItem();
    }

    /// <summary>
    /// The closing preview redraws with selected equal to confirmed, so the description shows plain
    /// values and the confirm button hides.
    /// </summary>
    private void ConfirmSelection()
    {
        _confirmedIndex = _selectedIndex;
        ShopManager.Instance.ConfirmItem(_selectedCategory, _items[_confirmedIndex]);
        _statisticsPanel.ConfirmValues();
        _confirmButton.gameObject.SetActive(false);
        _selectedIndicator.SetActive(true);

        PreviewSelectedItem();
    }

    /// <summary>
    /// Confirms the first entry of each hull part list, so each of those lists on the hull must be
    /// non-empty.
    /// </summary>
    private void ConfirmDefaultHullItems(HullShopItem hull)
    {
        ShopManager.Instance.ConfirmItem(ShopItemCategory.HullFairing, hull.FairingItems[0]);
        ShopManager.Instance.ConfirmItem(ShopItemCategory.Material, hull.MaterialItems[0]);
        ShopManager.Instance.ConfirmItem(ShopItemCategory.Foil, hull.FoilItems[0]);
        ShopManager.Instance.ConfirmItem(ShopItemCategory.SolarPanel, hull.SolarPanelItems[0]);
    }
    
    /// <summary>
    /// ConfirmSelection runs first so the new hull is confirmed before its default parts; opening
    /// the color category also ends the category selector's -1 hull mode.
    /// </summary>
    private void SelectHull()
    {
        ConfirmSelection();
        ConfirmDefaultHullItems((HullShopItem)_items[_selectedIndex]);
        _selectHullButton.gameObject.SetActive(false);
        _confirmButton.gameObject.SetActive(true);
        _categorySelector.InitializeWithCategory(ShopItemCategory.Color);
        ShopManager.Instance.EnableNavigationButtons();
    }

    private void CancelSelection()
    {
        _selectedIndex = _confirmedIndex;
        PreviewSelectedItem();
    }

    private void OnUnlockPressed()
    {
        ShopItem selectedItem = _items[_selectedIndex];

        MenuPopup.Instance.Show("Unlock item",
            $"Are you sure you want to buy {selectedItem.DisplayName} for {selectedItem.UnlockPrice}?",
            "Unlock", UnlockSelection, "Cancel", null);
    }

    /// <summary>
    /// Buys only when money covers the price; otherwise nothing happens. A bought item is confirmed
    /// at once, and a bought hull also goes through SelectHull, which confirms it again and applies
    /// its default parts. The sound plays only after a purchase.
    /// </summary>
    private void UnlockSelection()
    {
        ShopItem selectedItem = _items[_selectedIndex];

        if (SaveManager.Instance.Money >= selectedItem.UnlockPrice)
        {
            SaveManager.Instance.BuyItem(selectedItem.UniqueId, selectedItem.UnlockPrice);
            ConfirmSelection();
            
            if (selectedItem.GetCategory() == ShopItemCategory.Hull)
            {
                SelectHull();
            }
            
            AudioManager.PlaySoundEffect(_unlockSound);
        }
    }

    /// <summary>
    /// Redraws the panel for the selected item. The counter is 1-based: index 2 of 5 items shows
    /// 3/5. ShowInfo runs before the description is set, so the compared description replaces any
    /// text set through SetDescription. Lock, price and unlock button show only for a locked item,
    /// and the button is pressable only when money covers the price. Confirm shows only for an
    /// unlocked, unconfirmed item, and the hull button only for an unlocked hull.
    /// </summary>
    private void PreviewSelectedItem()
    {
        ShopItem currentItem = _items[_selectedIndex];
        
        _indexerText.text = $"{_selectedIndex + 1}/{_items.Count}";
        _indexerSlider.SetRange(1, _items.Count);
        _indexerSlider.SetValue(_selectedIndex + 1);
        
        _nameText.text = currentItem.DisplayName;

        currentItem.ShowInfo(this);

        _descriptionText.text = currentItem.GetDescriptionComparedTo(_items[_confirmedIndex]);

        bool unlocked = SaveManager.Instance.IsItemUnlocked(currentItem.UniqueId);
        bool confirmed = _selectedIndex == _confirmedIndex;
        
        _unlockButton.interactable = SaveManager.Instance.Money >= currentItem.UnlockPrice;
        _unlockButton.gameObject.SetActive(!unlocked);
        _lockIcon.gameObject.SetActive(!unlocked);

        _confirmButton.gameObject.SetActive(unlocked && !confirmed);
        _selectedIndicator.SetActive(confirmed);

        _boatBuilder.UpdateSingleItem(currentItem);

        _priceText.text = currentItem.UnlockPrice.ToString();
        _pricePanel.SetActive(!unlocked);

        _selectHullButton.gameObject.SetActive(
            _selectedCategory == ShopItemCategory.Hull & unlocked);
    }

    /// <summary>
    /// White leaves the sprite untinted.
    /// </summary>
    public void SetIcon(Sprite icon)
    {
        SetIcon(icon, Color.white);
    }

    public void SetIcon(Sprite icon, Color color)
    {
        _iconImage.sprite = icon;
        _iconImage.color = color;
    }

    public void SetDescription(string description)
    {
        _descriptionText.text = description;
    }
}
