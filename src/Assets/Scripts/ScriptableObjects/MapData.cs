using UnityEngine;

/// <summary>
/// A map that can be chosen for a game: the scenes it loads, how it is shown, and its campaign rewards.
/// </summary>
[CreateAssetMenu(fileName = "New map data", menuName = "Simulator/Map data")]
public class MapData : ScriptableObject
{
    [Tooltip("Id stored in the room and in the save")]
    public string UniqueName;
    public CourseType Type;
    [Tooltip("The scenes this map loads, in order")]
    public string[] SceneNames;
    public int MaxPlayerCount;

    [Header("Display")]
    public Sprite MapSprite;
    public MapWeatherInfo Weather;

    [Header("Campaign")]
    [Tooltip("Money earned = points * MoneyScale")]
    public float MoneyScale;
    [Tooltip("Total money earned on this map before further earnings are reduced")]
    public int MaxMoneyBeforeDeduction;
    [Tooltip("Medals needed to unlock this map")]
    public int Price;
    [Tooltip("Unlock group enabled when this map is unlocked")]
    public string RewardUnlockCategory;
}
