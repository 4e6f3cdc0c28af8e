/*
 * Holds the root of the save data: nickname, money, the list of boats with the selected index,
 * unlocked item and group names, and one record per map. Create builds a fresh save with a single
 * starter boat and four maps that have no results yet. Serialize and Deserialize pass the object
 * through Unity's JsonUtility. Nested BoatData and SavedMapData entries are serialized because
 * those types are marked serializable.
 */
using System;
using System.Collections.Generic;

public class SavedGameData
{
    public string Nickname;
    public int Money;
    public List<BoatData> Boats;
    public int SelectedBoatIndex;
    public List<string> UnlockedItems;
    public List<string> UnlockedGroups;
    public List<SavedMapData> Maps;

    /// <summary>
    /// A static property, so JsonUtility does not write it into the save.
    /// </summary>
    public static int CurrentSchemaVersion => 1;

    /// <summary>
    /// Every part of the starter boat is filled with a named default, and the selected index of 0
    /// points at it. Each map starts with 0 medals and -1 for best time, speed and rank.
    /// </summary>
    public static SavedGameData Create()
    {
        return new SavedGameData
        {
            Nickname = "",
            Money = 0,
            Boats = new List<BoatData>
            {
                new BoatData { Name = "Lana", Hull = "default_hull_lana", HullFairing = "default_fairing", Material = "default_material", 
                    Foil = "default_no_foil", SolarPanel = "default_solar_panel_1", Motor = "default_motor", Propeller = "default_propeller", 
                    Battery = "default_battery", Flag = "default_flag", Gadget = "default_no_gadget", Suit = "default_suit", Helmet = "default_helmet", Color = "default_color_1" }
            },
            SelectedBoatIndex = 0,
            UnlockedItems = new List<string>(),
            UnlockedGroups = new List<string>(),
            Maps = new List<SavedMapData>
            {
                new SavedMapData("speed00", 0, -1, -1, -1),
                new SavedMapData("slalom28", 0, -1, -1, -1),
                new SavedMapData("circuit48", 0, -1, -1, -1),
                new SavedMapData("championship22", 0, -1, -1, -1)
            }
        };
    }

    public static string Serialize(SavedGameData data, bool prettyPrint)
    {
        return UnityEngine.JsonUtility.ToJson(data, prettyPrint);
    }

    public static SavedGameData Deserialize(String data)
    {
        return UnityEngine.JsonUtility.FromJson<SavedGameData>(data);
    }
}

[Serializable]
public class SavedMapData
{
    public string UniqueName;
    public int Medals;
    public double BestTime;
    public float BestSpeed;
    public int BestRank;
    public int EarnedMoney;

    /// <summary>
    /// EarnedMoney is not a constructor parameter, so it stays 0 here.
    /// </summary>
    public SavedMapData(string uniqueName, int medals, double bestTime, float bestSpeed, int bestRank)
    {
        UniqueName = uniqueName;
        Medals = medals;
        BestTime = bestTime;
        BestSpeed = bestSpeed;
        BestRank = bestRank;
    }
}
