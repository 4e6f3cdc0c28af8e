/*
 * Cycles through the boat part categories with previous and next buttons, pushing each category to
 * the item selector, the category label and the shop camera. Hull choice is a separate mode with
 * no category navigation. It is marked by an index of -1, which also decides whether leaving
 * deletes the boat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCategoryScrollSelector : MonoBehaviour
{
    [SerializeField]
    private Button _previousButton;
    [SerializeField]
    private Button _nextButton;
    [SerializeField]
    private Button _backButton;
    [SerializeField]
    private TMP_Text _categoryNameText;
    [SerializeField]
    private BoatScrollSelector _boatSelector;
    [SerializeField]
    private ShopItemScrollSelector _itemSelector;
    [SerializeField]
    private ShopCameraController _cameraController;

    private List<ShopItemCategory> _categories = null;
    private int _selectedIndex;

    /// <summary>
    /// Hull, helmet, suit and gadget are left out of the cycle, so InitializeWithCategory must not
    /// be given them: IndexOf would return -1 and indexing the list would throw.
    /// </summary>
    private void Awake()
    {
        _categories = Enum.GetValues(typeof(ShopItemCategory)).Cast<ShopItemCategory>().ToList();
        _categories.Remove(ShopItemCategory.Hull);
        _categories.Remove(ShopItemCategory.Helmet);
        _categories.Remove(ShopItemCategory.Suit);
        _categories.Remove(ShopItemCategory.Gadget);
        _selectedIndex = _categories.IndexOf(ShopItemCategory.HullFairing);
    }

    private void Start()
    {
        _previousButton.onClick.AddListener(SelectPrevious);
        _nextButton.onClick.AddListener(SelectNext);
        _backButton.onClick.AddListener(FinishBoatEditing);
    }

    /// <summary>
    /// Both directions wrap around, so stepping back from the first category lands on the last.
    /// </summary>
    private void SelectPrevious()
    {
        _selectedIndex--;

        if (_selectedIndex < 0)
        {
            _selectedIndex = _categories.Count - 1;
        }
        
        SelectCategory(_categories[_selectedIndex]);
    }
    
    private void SelectNext()
    {
        _selectedIndex++;

        if (_selectedIndex >= _categories.Count)
        {
            _selectedIndex = 0;
        }
        
        SelectCategory(_categories[_selectedIndex]);
    }

    private void SelectCategory(ShopItemCategory category)
    {
        _itemSelector.InitializeWithCategory(category);
        _categoryNameText.text = category.GetDisplayName();
        _cameraController.SetItemView(category);
    }

    /// <summary>
    /// An index of -1 is set only by InitializeHullSelection and is replaced once a hull is picked,
    /// since SelectHull in the item selector then opens the color category here. Backing out before
    /// that deletes the boat.
    /// </summary>
    void FinishBoatEditing()
    {
        if (_selectedIndex == -1)
        {
            _boatSelector.DeleteBoat();    
        }
        
        _boatSelector.gameObject.SetActive(true);
        this.gameObject.SetActive(false);
        _cameraController.SetDefaultState();
    }
    
    /// <summary>
    /// Starts at the first category in the cycle, not at HullFairing as Awake does.
    /// </summary>
    public void Initialize()
    {
        _nextButton.gameObject.SetActive(true);
        _previousButton.gameObject.SetActive(true);

        _selectedIndex = 0;
        SelectCategory(_categories[_selectedIndex]);
    }

    public void InitializeWithCategory(ShopItemCategory category)
    {
        _nextButton.gameObject.SetActive(true);
        _previousButton.gameObject.SetActive(true);
        
        _selectedIndex = _categories.IndexOf(category);
        SelectCategory(_categories[_selectedIndex]);
    }

    public void InitializeHullSelection()
    {
        _nextButton.gameObject.SetActive(false);
        _previousButton.gameObject.SetActive(false);
        
        _categoryNameText.text = ShopItemCategory.Hull.GetDisplayName();

        _selectedIndex = -1;
        
        _itemSelector.InitializeWithHull();
    }
}
