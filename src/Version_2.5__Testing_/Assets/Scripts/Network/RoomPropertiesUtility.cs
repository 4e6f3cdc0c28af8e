/*
 * Reads typed values from the current Photon room's custom properties by fixed key names, and
 * holds the mode strings the game-mode key is compared against. Each getter goes through
 * GetValueOrDefault, so a missing key yields the type's default value instead of failing.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public static class RoomPropertiesUtility
{

    public static readonly string RACE_TYPE_KEY = "RaceType";
    public static readonly string COURSES_KEY = "Courses";
    public static readonly string COURSE_NUMBER_KEY = "CourseNr";
    public static readonly string MAX_PLAYER_COUNT_KEY = "MaxPlayers";
    public static readonly string MAX_SPECTATOR_COUNT_KEY = "MaxSpectators";
    public static readonly string BUILD_TIME_KEY = "BuildTime";
    public static readonly string BOT_COUNT_KEY = "BotCount";
    public static readonly string RANDOM_ITEMS_KEY = "RandomItems";
    public static readonly string STARTING_PLAYER_COUNT_KEY = "StartingPlayerCount";
    public static readonly string GAME_MODE_KEY = "Game mode";
    public static readonly string MAP_KEY = "Map";
    
    public static readonly string CAMPAIGN_MODE = "Campaign";
    public static readonly string MULTIPLAYER_MODE = "Multiplayer";

    private static T GetValueOrDefault<T>(string key)
    {
        // Needs a current room, since CurrentRoom is dereferenced directly.
        if (PhotonNetwork.CurrentRoom.CustomProperties.TryGetValue(key, out object value))
        {
            // A direct unboxing cast: the stored value must have exactly type T, for example an
            // int rather than a byte for the int getters.
            return (T)value;
        }

        // A missing key gives 0, false or null. So GetBotCount returns 0 bots and GetCourses
        // returns null.
        return default;
    }

    public static string[] GetCourses()
    {
        return GetValueOrDefault<string[]>(COURSES_KEY);
    }

    public static int GetRaceType()
    {
        return GetValueOrDefault<int>(RACE_TYPE_KEY);
    }

    public static int GetCourseNumber()
    {
        return GetValueOrDefault<int>(COURSE_NUMBER_KEY);
    }

    public static int GetMaxPlaxerCount()
    {
        return GetValueOrDefault<int>(MAX_PLAYER_COUNT_KEY);
    }

    public static int GetMaxSpectatorCount()
    {
        return GetValueOrDefault<int>(MAX_SPECTATOR_COUNT_KEY);
    }

    public static int GetBuildTime()
    {
        return GetValueOrDefault<int>(BUILD_TIME_KEY);
    }

    public static int GetBotCount()
    {
        return GetValueOrDefault<int>(BOT_COUNT_KEY);
    }

    public static bool GetRandomItems()
    {
        return GetValueOrDefault<bool>(RANDOM_ITEMS_KEY);
    }

    public static int GetStartingPlayerCount()
    {
        return GetValueOrDefault<int>(STARTING_PLAYER_COUNT_KEY);
    }

    public static bool IsCampaignMode()
    {
        // With no game mode stored, null is not equal to "Campaign", so this returns false.
        return GetValueOrDefault<string>(GAME_MODE_KEY) == CAMPAIGN_MODE;
    }

    public static string[] GetMap()
    {
        return GetValueOrDefault<string[]>(MAP_KEY);
    }

}
