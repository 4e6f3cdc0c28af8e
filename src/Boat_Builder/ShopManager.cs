/*
 * Runs the boat shop scene: it holds the item confirmed for each category of the boat on show,
 * writes each confirmation into the saved selected boat, and sends scene changes and the race
 * start through the Photon room. Awake publishes this instance and the boat limit as statics, so
 * other scripts can read them from Start onward. Selecting or creating a boat rebuilds
 * ConfirmedItems from the item ids the boat stores and then hands the boat to the builder. Start
 * reads the current room's custom properties, so the scene expects to run inside a joined room.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

public class ShopManager : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Copied to the static MaxBoatCount in Awake, so other scripts can read it without a reference
    /// to this component.
    /// </summary>
    [SerializeField] private int _maxBoatCount = 10;

    [SerializeField] private ShopInventory _inventory;
    [SerializeField] private ShopBoatBuilder _boatBuilder;

    [SerializeField] private Button _readyButton;
    [SerializeField] private Button _notReadyButton;
    [SerializeField] private Button _mapButton;
    [SerializeField] private Button _menuButton;

    [SerializeField] private GameObject _timer;

    [SerializeField] private GameObject _newBoatVisual;

    public ShopInventory Inventory => _inventory;

    /// <summary>
    /// Holds one item per category for the boat on show. A category whose stored id is empty or
    /// unknown to the inventory has no entry.
    /// </summary>
    public Dictionary<ShopItemCategory, ShopItem> ConfirmedItems { get; } = new Dictionary<ShopItemCategory, ShopItem>();

    /// <summary>
    /// Set in Awake, so each ShopManager that wakes later replaces the earlier one.
    /// </summary>
    public static ShopManager Instance { get; private set; }
    public static int MaxBoatCount { get; private set; }

    private void Awake()
    {
        Instance = this;
        MaxBoatCount = _maxBoatCount;
    }

    private void Start()
    {
        _readyButton.onClick.AddListener(OnReady);
        _notReadyButton.onClick.AddListener(OnNotReady);
        _mapButton.onClick.AddListener(BackToCampaign);
        _newBoatVisual.SetActive(false);
        SetButtonStates();
        SetTimer();
        // The null-conditional lets the shop start when no loading screen exists.
        LoadingScreen.Instance?.FadeOut();
    }

    public override void OnLeftRoom()
    {
        // Photon calls this once the request made in LeaveRoom has finished, and only then is the
        // menu scene loaded.
        SceneManager.LoadScene("Main Menu scene");
    }

    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>
    /// Passes the inventory's result through; item is null whenever false is returned.
    /// </summary>
    public bool TryGetItemByName(string name, out ShopItem item)
    {
        if (_inventory.TryGetItemByName(name, out ShopItem i))
        {
            item = i;
            return true;
        }
        item = null;
        return false;
    }

    public bool TryGetHullItemByName(string name, out HullShopItem item)
    {
        if (_inventory.TryGetHullItemByName(name, out HullShopItem i))
        {
            item = i;
            return true;
        }
        item = null;
        return false;
    }
    
    /// <summary>
    /// Needs a Hull entry in ConfirmedItems: the indexer throws KeyNotFoundException if none was
    /// confirmed, and the cast throws if the stored item is not a HullShopItem.
    /// </summary>
    public IEnumerable<ShopItem> GetAvailableItemsByCategory(ShopItemCategory category)
    {
        List<string> unlockedGroups = SaveManager.Instance.UnlockedGroups;

        return _inventory.GetAvailabelItems((HullShopItem)ConfirmedItems[ShopItemCategory.Hull], category, unlockedGroups);
    }

    public void SelectBoat(BoatData boat)
    {
        _boatBuilder.gameObject.SetActive(true);
        _newBoatVisual.SetActive(false);
        // Clearing first stops categories the new boat leaves empty from keeping the previous
        // boat's items.
        ConfirmedItems.Clear();

        // get all itemNames from the selected boat and try to get the corresponding items from the shop
        foreach (ShopItemCategory category in Enum.GetValues(typeof(ShopItemCategory)))
        {
            // get the itemName from the boat
            string itemName = boat.GetByCategory(category);

            // try to get the item from the shop
            if (itemName != "" && TryGetItemByName(itemName, out ShopItem item))
            {
                // Add works here only because the map was cleared above; it would throw on a
                // category that is already present.
                ConfirmedItems.Add(category, item);
            }            
        }

        _boatBuilder.SetBoat(boat);
    }

    public void HidePreview()
    {
        // Reverses SelectBoat's visual switch but leaves ConfirmedItems as it was.
        _boatBuilder.ResetConfig();
        _boatBuilder.gameObject.SetActive(false);
        _newBoatVisual.SetActive(true);
    }

    public void ConfirmItem (ShopItemCategory category, ShopItem item)
    {
        ConfirmedItems[category] = item;
        
        BoatData boat = SaveManager.Instance.SelectedBoat;
        // The item's UniqueId is the value that SelectBoat later passes to TryGetItemByName, so
        // the choice is found again on reload.
        boat.SetByCategory(category, item.UniqueId);
        SaveManager.Instance.SaveBoat(boat);
    }

    public BoatData CreateNewBoat()
    {
        // create new boat
        BoatData newBoat = new BoatData(SaveManager.Instance.SelectedBoat);
        int boatCount = SaveManager.Instance.Boats.Count;
        // The new boat starts as a copy of the selected boat, so it keeps that boat's hull and
        // other parts.
        var hull = _inventory.GetHullByName(newBoat.Hull);

        // generate UI name for the new boat
        newBoat.Name = $"Boat {boatCount + 1}";
        // Tries Boat n+1, n+2 and so on, where n is the boat count. With three boats named Boat 1,
        // Boat 2 and Boat 4, i=1 gives Boat 4, which is taken, and i=2 gives Boat 5. If all 99
        // tries are taken, Boat n+99 is kept.
        for (int i = 1; i < 100; i++)    // 100 iterations as failsafe
        {
            newBoat.Name = $"Boat {boatCount + i}";
            if(SaveManager.Instance.Boats.Find(bd => bd.Name == newBoat.Name) == null)
            {
                break;
            }
        }
        
        // Resets four parts to the hull's first option. Each of these lists needs at least one
        // entry, or [0] throws.
        newBoat.HullFairing = hull.FairingItems[0].UniqueId;
        newBoat.Material = hull.MaterialItems[0].UniqueId;
        newBoat.Foil = hull.FoilItems[0].UniqueId;
        newBoat.SolarPanel = hull.SolarPanelItems[0].UniqueId;

        // save the new boat
        SaveManager.Instance.SaveBoat(newBoat);
        // boatCount was read before the save, so this index is taken to be the new boat's place in
        // the list.
        SaveManager.Instance.SaveSelectedBoatIndex(boatCount);

        // update the UI
        SelectBoat(newBoat);

        return newBoat;
    }

    public void EnableNavigationButtons()
    {
        // Changes only interactable; which buttons are visible stays as SetButtonStates left it.
        _menuButton.interactable = true;
        _mapButton.interactable = true;
        _readyButton.interactable = true;
        _notReadyButton.interactable = true;
    }

    public void DisableNavigationButtons()
    {
        _menuButton.interactable = false;
        _mapButton.interactable = false;
        _readyButton.interactable = false;
        _notReadyButton.interactable = false;
    }

    private void SetButtonStates()
    {
        _notReadyButton.gameObject.SetActive(false);

        const string dbgMsgFormat = "Courses: ";
        // The room's Courses entry must be a string array; a missing entry or one of another type
        // throws here. Ready is shown only when it has at least one course.
        bool courseExists = ((string[])PhotonNetwork.CurrentRoom.CustomProperties["Courses"]).Length > 0;
        
        Debug.Log(dbgMsgFormat + ((string[])PhotonNetwork.CurrentRoom.CustomProperties["Courses"]).Length);
        _readyButton.gameObject.SetActive(courseExists);

        // The map button is visible only in campaign mode.
        _mapButton.gameObject.SetActive(RoomPropertiesUtility.IsCampaignMode());
    }

    private void SetTimer()
    {
        // Outside a room the timer keeps its scene state; inside a room it is shown only outside
        // campaign mode.
        if (PhotonNetwork.InRoom)
        {
            if (RoomPropertiesUtility.IsCampaignMode())
            {
                _timer.SetActive(false);
                return;
            }
            _timer.SetActive(true);
        }
    }

    private void OnReady()
    {
        LoadRaceLevel();
    }

    private void OnNotReady()
    {
        Debug.Log("Feature not implemented yet");
    }

    private void BackToCampaign()
    {
        SceneManager.LoadScene("Campaign scene");
    }

    private void LoadRaceLevel()
    {
        // Every client writes its boat to its player first, whether or not it is the master
        // client.
        SaveBoatDataToPlayer();

        if(PhotonNetwork.IsMasterClient)
        {
            Debug.Log("Loading Race scene");

            string[] courses = (PhotonNetwork.CurrentRoom.CustomProperties["Courses"] as string[]);
            // CourseNr must be a valid index into Courses.
            int courseNumber = (int)PhotonNetwork.CurrentRoom.CustomProperties["CourseNr"];

            // Player numbers and starting places are set before the course scene starts to load.
            GameManager.RecalculatePlayerNumbers();
            GameManager.SetInitialPlaces();
            LoadingScreen.Instance.FadeInAndLoadWithSceneMessage(courses[courseNumber]);
        }
    }

    
    private void SaveBoatDataToPlayer()
    {
        // Hands the saved selected boat to the local player object.
        PlayerUtility.GetLocalPlayer().SetBoatData(SaveManager.Instance.SelectedBoat);
    }
}
