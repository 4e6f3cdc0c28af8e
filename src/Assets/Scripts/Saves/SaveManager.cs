using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;

/// <summary>
/// Keeps the whole save as one JSON string in PlayerPrefs under SAVE_DATA_KEY. Every mutating call
/// rewrites it and raises SaveEvent.
/// </summary>
public class SaveManager : MonoBehaviour
{
    public static readonly string SAVE_DATA_KEY = "SavedGame";
    public static readonly string SAVE_SCHEMA_KEY = "SaveSchema";

    private SavedGameData _data;

    public static SaveManager Instance { get; private set; }

    [SerializeField] private ShopInventory _inventory;
    public ShopInventory ShopInventory { get { return _inventory; } }

    public UnityEvent SaveEvent;

    private void Awake()
    {
        // Only the first instance becomes Instance. Any later instance still loads its own copy
        // but cannot be reached through Instance.
        if (Instance == null)
        {
            Instance = this;
        }

        Load();
    }

    private void Save()
    {
        string serialized = SavedGameData.Serialize(_data, false);
        PlayerPrefs.SetString(SAVE_DATA_KEY, serialized);
        SaveEvent?.Invoke();
    }

    private void Load()
    {
        // With no saved key, defaults come from Create. Nothing is written until the first Save.
        if (!PlayerPrefs.HasKey(SAVE_DATA_KEY))
        {
            _data = SavedGameData.Create();
            Debug.Log("New save data initialized");
            return;
        }

        string data = PlayerPrefs.GetString(SAVE_DATA_KEY);
        _data = SavedGameData.Deserialize(data);
    }

    public string Nickname { get { return _data.Nickname; } }
    public int Money { get { return _data.Money; } }
    public List<BoatData> Boats { get { return _data.Boats; } }
    public int SelectedBoatIndex { get { return _data.SelectedBoatIndex; } }
    /// <summary>
    /// Indexes directly, so SelectedBoatIndex must stay within Boats.
    /// </summary>
    public BoatData SelectedBoat { get { return _data.Boats[_data.SelectedBoatIndex]; } }
    public List<string> UnlockedItems { get { return _data.UnlockedItems; } }
    public List<string> UnlockedGroups { get { return _data.UnlockedGroups; } }
    public List<SavedMapData> Maps { get { return _data.Maps; } }

    public int GetMedalCount()
    {
        int count = 0;

        foreach (SavedMapData map in Maps) {
            count += map.Medals;
        }

        return count;
    }

    public void SaveNickname(string nickname)
    {
        _data.Nickname = nickname;
        Save();

        PhotonNetwork.NickName = nickname;
    }

    public void SaveMoney(int money)
    {
        _data.Money = money;
        Save();
    }

    public void SaveBoat(BoatData boat)
    {
        // Boats are matched by Name, so saving a boat whose name is already used replaces that
        // entry.
        int index = _data.Boats.FindIndex(b => b.Name == boat.Name);
        if (index == -1)
        {
            // Brand new boat
            _data.Boats.Add(boat);
        }
        else
        {
            _data.Boats[index] = boat;
        }
        Save();
    }

    public void DeleteBoatAtIndex(int index)
    {
        _data.Boats.RemoveAt(index);
        Save();
    }

    public void SaveSelectedBoatIndex(int index)
    {
        // Only -1 and indices past the end fall back to 0.
        if (index >= _data.Boats.Count || index == -1)
        {
            index = 0;
        }

        _data.SelectedBoatIndex = index;
        Save();
    }

    public void RenameBoat(int index, string newName)
    {
        Boats[index].Name = newName;
        Save();
    }

    public void UnlockItem(string newItemId)
    {
        _data.UnlockedItems.Add(newItemId);
        Save();
    }

    public bool IsItemUnlocked(string itemId)
    {
        // Any id containing "default" counts as owned, so starting parts never need an entry in
        // UnlockedItems.
        return _data.UnlockedItems.Contains(itemId) || itemId.Contains("default");
    }

    public void BuyItem(string newItemId, int price)
    {
        // The price is deducted as given; checking that the player can afford it is left to the
        // caller.
        _data.Money -= price;
        UnlockItem(newItemId);
    }

    public bool TryUnlockMap(MapData mapData) {
        // Medals are compared against the price, not spent, so the total stays the same after
        // unlocking.
        if (GetMedalCount() >= mapData.Price) {
            UnlockMap(mapData.UniqueName);
            EnableUnlockGroup(mapData.RewardUnlockCategory);
            return true;
        }

        return false;
    }

    public bool IsMapUnlocked(string mapId)
    {
        return _data.Maps.Find(m => m.UniqueName == mapId) != null;
    }

    private void UnlockMap(string newMapName)
    {
        if (IsMapUnlocked(newMapName))
        {
            return;
        }

        // -1 marks best time, speed and rank as not yet set.
        _data.Maps.Add(new SavedMapData(newMapName, 0, -1, -1, -1));
        Save();
    }

    public void EnableUnlockGroup(string group) {
        // Null or empty groups and duplicates return early without saving.
        if (string.IsNullOrEmpty(group) || _data.UnlockedGroups.Contains(group)) {
            return;
        }

        _data.UnlockedGroups.Add(group);
        Save();
    }

    public void SaveResult(string mapName, double time, float speed, int money, int rank)
    {
        SavedMapData map = _data.Maps.Find(m => m.UniqueName == mapName);

        if (map == null)
        {
            Debug.LogError($"Map \"{mapName}\" is not unlocked yet.");
            return;
        }

        // A best time or rank of zero or less counts as unset. Lower is better for both, and
        // higher is better for speed.
        if (map.BestTime <= 0 || map.BestTime > time)
        {
            map.BestTime = time;
        }
        if (map.BestSpeed < speed)
        {
            map.BestSpeed = speed;
        }
        if (map.BestRank <= 0 || map.BestRank > rank)
        {
            map.BestRank = rank;
        }

        // Give 3 medals for rank 1, 2 for rank 2, 1 for rank 3
        int medalCount = Mathf.Clamp(4 - rank, 0, 3);
        // Medals only ever rise. Rank 2 gives 2 medals; rank 5 clamps from -1 to 0.
        if (map.Medals < medalCount)
        {
            map.Medals = medalCount;
        }

        // Money accumulates on every race, unlike the best-result fields.
        map.EarnedMoney += money;

        _data.Money += money;

        Save();
    }

    public void OverrideSaveFile(SavedGameData data) {
    }
}
