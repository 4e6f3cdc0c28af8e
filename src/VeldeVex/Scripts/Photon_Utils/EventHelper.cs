using Photon.Realtime;
using System.Collections;
using UnityEngine;

public static class EventHelper
{
    /// <summary>
    /// Event codes must stay distinct, since receivers tell events apart by these bytes.
    /// </summary>
    public static readonly byte SHOW_LOADING_SCREEN_CODE = 1;
    /// <summary>
    /// Indicates that a player has been loaded for a championship round
    /// </summary>
    public static readonly byte PLAYER_LOADED_CODE = 2;
    /// <summary>
    /// Indicates that the local reference time should be updated.
    /// </summary>
    public static readonly byte SYNC_REQUEST_CODE = 3;
    /// <summary>
    /// Indicates that the local reference time has been updated.
    /// </summary>
    public static readonly byte SYNC_READY_CODE = 4;
    /// <summary>
    /// Indicates that a player's custom properties have been updated.
    /// </summary>
    public static readonly byte CUSTOM_PROPERTIES_CHANGED_CODE = 5;

    // Parameter methods

    public static string GetParamsForPlayerLoaded(object[] param)
    {
        return param[0].ToString();
    }

    /// <summary>
    /// Each Set method fixes the array order its Get counterpart reads back, so a change in one
    /// must be mirrored in the other.
    /// </summary>
    public static object[] SetParamsForSyncRequest(int actorNumber, string syncEventCode, string userId)
    {
        return new object[] { actorNumber, syncEventCode, userId };
    }

    public static (int actorNumber, string syncEventCode, string userId) GetParamsForSyncRequest(object[] param)
    {
        // The casts throw InvalidCastException if an element has another type, e.g. an int where a
        // double is expected.
        return ((int)param[0], param[1].ToString(), param[2].ToString());
    }

    public static object[] SetParamsForSyncResult(string syncEventCode, double syncServerTime, string userId)
    {
        return new object[] {syncEventCode, syncServerTime, userId};
    }

    public static (string syncEventCode, double syncServerTime, string userId) GetParamsForSyncResult(object[] param)
    {
        return (param[0].ToString(), (double)param[1], param[2].ToString());
    }

    public static object[] SetParamsForCustomPropertiesChanged(string userID, ExitGames.Client.Photon.Hashtable updatedProperties)
    {
        return new object[] { userID, updatedProperties };
    }

    public static (string userId, ExitGames.Client.Photon.Hashtable property) GetParamsForCustomPropertiesChanged(object[] param)
    {
        return (param[0].ToString(), (ExitGames.Client.Photon.Hashtable)param[1]);
    }
}
