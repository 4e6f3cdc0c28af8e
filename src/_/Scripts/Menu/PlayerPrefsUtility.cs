/*
 * Static typed accessors over PlayerPrefs for the nickname, the flag index, and two settings
 * stored as 1 or 0. When nothing is saved the flag reads 0 and both settings read true.
 */
using UnityEngine;


public static class PlayerPrefsUtility
{
    private static readonly string PLAYER_NAME_KEY = "PlayerName";
    private static readonly string PLAYER_FLAG_KEY = "PlayerFlag";
    private static readonly string SHOW_TUTORIAL = "ShowTurorial";
    private static readonly string SHOW_GUIDE_ARROW = "ShowGuideArrow";

    public static string GetNickname()
    {
        // PlayerPrefs.GetString with no default returns an empty string when the key is missing.
        return PlayerPrefs.GetString(PLAYER_NAME_KEY);
    }

    public static void SetNickname(string nickname)
    {
        PlayerPrefs.SetString(PLAYER_NAME_KEY, nickname);
    }

    public static int GetFlag()
    {
        return PlayerPrefs.GetInt(PLAYER_FLAG_KEY, 0);
    }

    public static void SetFlag(int flagIndex)
    {
        PlayerPrefs.SetInt(PLAYER_FLAG_KEY, flagIndex);
    }

    public static bool GetShowTutorial()
    {
        // Only a stored 1 reads as true. A key that was never saved falls back to 1, so the
        // tutorial shows by default.
        return PlayerPrefs.GetInt(SHOW_TUTORIAL, 1) == 1;
    }

    public static void SetShowTutorial(bool showTutorial)
    {
        PlayerPrefs.SetInt(SHOW_TUTORIAL, showTutorial ? 1 : 0);
    }

    public static bool GetShowGuideArrow()
    {
        return PlayerPrefs.GetInt(SHOW_GUIDE_ARROW, 1) == 1;
    }

    public static void SetShowGuideArrow(bool showGuideArrow)
    {
        PlayerPrefs.SetInt(SHOW_GUIDE_ARROW, showGuideArrow ? 1 : 0);
    }
}
