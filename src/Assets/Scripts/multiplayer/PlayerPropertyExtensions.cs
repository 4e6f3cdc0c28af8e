/*
 * Extension methods on the Photon Player that read and write mode, flag, rank and place in the
 * player's custom properties, each under its own string key. The getters only read the local copy
 * of the properties: the integer getters return -1 and GetMode returns null when the key is
 * missing. The setters send a one-key Hashtable through SetCustomProperties.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;

public static class PlayerModeExtension
{
    #region Constants
    /// <summary>
    /// These values are stored under MODE_STRING, and the role checks compare against them exactly.
    /// </summary>
    public static readonly string PLAYER_STRING = "Player";
    public static readonly string SPECTATOR_STRING = "Spectator";


    // Key to set player mode as a property to a player
    public static readonly string MODE_STRING = "mode";
    public static readonly string RANK_STRING = "rank";
    public static readonly string PLACE_STRING = "place";
    public const string FLAG_STRING = "flag";

    #endregion
    #region Flag extensions

    public static void SetFlag(this Player player, int flagIndex)
    {
        player.SetCustomProperties(new Hashtable { { FLAG_STRING, flagIndex } } );
    }

    public static int GetFlag(this Player player)
    {
        if (player.CustomProperties.TryGetValue(FLAG_STRING, out object value))
        {
            // The stored value must be a boxed int; any other type makes the cast throw.
            return (int)value;
        }

        // -1 means no flag has been set.
        return -1;
    }


    #endregion

    #region Role extensions
    public static bool IsPlayer(this Player player)
    {
        // When the mode is unset, this returns false, and so does IsSpectator, so a player can be
        // neither.
        return (player.CustomProperties.TryGetValue(MODE_STRING, out object modeString) && modeString.ToString() == PLAYER_STRING);
    }

    public static bool IsSpectator(this Player player)
    {
        return (player.CustomProperties.TryGetValue(MODE_STRING, out object modeString) && modeString.ToString() == SPECTATOR_STRING);
    }

    public static void SetToPlayer(this Player player)
    { 
        player.SetCustomProperties(new Hashtable { { MODE_STRING, PLAYER_STRING } });
    }

    public static void SetToSpectator(this Player player)
    {
        player.SetCustomProperties(new Hashtable { { MODE_STRING, SPECTATOR_STRING } });
    }

    public static string GetMode(this Player player)
    {
        if (player.CustomProperties.TryGetValue(MODE_STRING, out object modeString))
        {
            return modeString.ToString();
        }
        // Null means no mode has been set yet.
        return null;
    }
    #endregion

    #region RankAndPlace

    public static int GetRank(this Player player)
    {
        if (player.CustomProperties.TryGetValue(RANK_STRING, out object value))
        {
            return (int)value;
        }

        // -1 means no rank has been set.
        return -1;
    }

    public static void SetRank(this Player player, int rank)
    {
        player.SetCustomProperties(new Hashtable { { RANK_STRING, rank } });
    }

    public static int GetPlace(this Player player)
    {
        if (player.CustomProperties.TryGetValue(PLACE_STRING, out object value))
        {
            return (int)value;
        }

        // -1 means no place has been set.
        return -1;
    }

    public static void SetPlace(this Player player, int place)
    {
        player.SetCustomProperties(new Hashtable { { PLACE_STRING, place } });
    }
    #endregion
}
