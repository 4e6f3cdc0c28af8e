/*
 * Wraps a Photon player, or a bot built through the protected constructor, around its own copy of
 * custom properties. Typed getters read that copy and fall back to a default when a key is
 * missing. Setters build a one-key Hashtable and pass it to SetCustomProperties. That applies the
 * change locally, notifies PlayerUtility, and sends it to the other clients as a custom event,
 * where PlayerUtility.OnEvent applies it to their wrappers. Photon's own player properties are not
 * written.
 */
using System.Collections;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;

public class PlayerWrapper : IPlayer
{
    public const string PLAYER_STRING = "Player", SPECTATOR_STRING = "Spectator";
    public const string MODE_STRING = "mode";
    public const string RANK_STRING = "rank";
    public const string PLACE_STRING = "place";

    public const string LOGO_STRING = "logo";
    public const string FLAG_STRING = "flag";
    public const string PENALTY_STRING = "penalty";
    public const string CHECKPOINT_INDEX_STRING = "cp_i";
    public const string CHECKPOINT_DATA_STRING = "cp_d";
    public const string ROUND_STRING = "round";

    public const string FINISHED_STRING = "finished";
    public const string DISQUALIFIED_STRING = "disqualified";
    public const string COLOR_STRING = "color";
    public const string START_TIME_STRING = "start_time";
    public const string BATTERY_PERCENTAGE_STRING = "battery";

    public const string BOAT_DATA_STRING = "boat_data";

    private string _userID;

    private string _nickName;

    private bool _isLocal;

    public static PlayerWrapper Wrap(Photon.Realtime.Player p)
    {
        // A null UserId falls back to NickName, so UserID is the lookup key PlayerUtility uses for
        // both humans and bots.
        return new PlayerWrapper(p.NickName,(p.UserId != null ? p.UserId : p.NickName),p.IsLocal,p.CustomProperties);
    }

    protected PlayerWrapper(string nickName,string userID,bool isLocal, Hashtable customProperties)
    {
        _nickName = nickName;
        _userID = userID;
        _isLocal = isLocal;
        // Entries are copied into a new table. Later changes to the Photon player's
        // CustomProperties don't show up here; only SetCustomPropertiesLocal updates this copy.
        _customProperties = new Hashtable();

        foreach (DictionaryEntry kv in customProperties)
        {
            _customProperties[kv.Key] = kv.Value;
        }
    }

    public string NickName
    {
        get { return _nickName; }
    }

    public string UserID
    {
        get { return _userID; }
    }

    public bool IsLocal
    {
        get { return _isLocal; }
    }

    public int LogoIndex
    {
        get
        {
            if (CustomProperties.TryGetValue(LOGO_STRING, out object logoData))
            {
                // Getters unbox with a direct cast, so a stored value of another type, such as a
                // byte for an int key, would throw InvalidCastException.
                return (int)logoData;
            }

            return -1;
        }
    }

    public int FlagIndex
    {
        get
        {
            // When boat_data is present, this property reports -1 even if a flag is stored.
            // GetMultiplayerFlagIndex reads the flag regardless.
            if (CustomProperties.ContainsKey(BOAT_DATA_STRING))
                return -1;

            if (CustomProperties.TryGetValue(FLAG_STRING, out object flag))
            {
                return (int)flag;
            }

            return -1;
        }
    }

    private Hashtable _customProperties;
    public Hashtable CustomProperties
    {
        
        get
        {
            return _customProperties;
        }
    }

    public bool IsSpectator()
    {
        // A missing mode makes both IsSpectator and IsPlayer false.
        if (CustomProperties.TryGetValue(MODE_STRING, out object modeValue) && modeValue.ToString() == SPECTATOR_STRING)
        {
            return true;
        }

        return false;
    }

    public void SetToSpectator()
    {
        Hashtable customProperties = new Hashtable();

        customProperties.Add(MODE_STRING, SPECTATOR_STRING);

        SetCustomProperties(customProperties);
    }

    public bool IsPlayer()
    {
        if (CustomProperties.TryGetValue(MODE_STRING, out object modeValue) && modeValue.ToString() == PLAYER_STRING)
        {
            return true;
        }

        return false;
    }

    public void SetToPlayer()
    {
        Hashtable customProperties = new Hashtable();

        customProperties.Add(MODE_STRING, PLAYER_STRING);

        SetCustomProperties(customProperties);
    }

    public int GetPlace()
    {

        if (CustomProperties.TryGetValue(PLACE_STRING, out object place))
        {
            return (int)place;
        }

        return -1;

    }

    public void SetPlace(int place)
    {

        Hashtable customProperties = new Hashtable();

        customProperties.Add(PLACE_STRING, place);

        SetCustomProperties(customProperties);

    }

    public int GetRank()
    {

        if (CustomProperties.TryGetValue(RANK_STRING, out object rank))
        {
            return (int)rank;
        }

        return -1;

    }

    public void SetRank(int rank)
    {

        Hashtable customProperties = new Hashtable();

        customProperties.Add(RANK_STRING, rank);

        SetCustomProperties(customProperties);

    }

    public void DeleteRankAndPlace()
    {

        Hashtable customProperties = new Hashtable();

        // A null value makes SetCustomPropertiesLocal remove the key on every client, so both
        // getters fall back to -1.
        customProperties.Add(RANK_STRING, null);

        customProperties.Add(PLACE_STRING, null);

        SetCustomProperties(customProperties);

    }

    public void SetPlayerNumber(int number)
    {

        Hashtable customProperties = new Hashtable();

        // Stored as a byte under "pNr". No getter in this class reads it.
        customProperties.Add("pNr", (byte)number);

        SetCustomProperties(customProperties);

    }

    public void SetCustomProperties(Hashtable updatedProperties)
    {

        // The payload is built from the same table that is applied locally. Callers shouldn't
        // reuse that table afterwards.
        object[] content = EventHelper.SetParamsForCustomPropertiesChanged(UserID, updatedProperties);

        SetCustomPropertiesLocal(updatedProperties);
        PlayerUtility.Instance.OnCustomPropertiesChanged(UserID, updatedProperties);

        // ReceiverGroup.Others is used because the local copy and local listeners were already
        // updated just above; sending to all would apply the change twice.
        PhotonNetwork.RaiseEvent(EventHelper.CUSTOM_PROPERTIES_CHANGED_CODE, content,
            new RaiseEventOptions { Receivers = ReceiverGroup.Others }, SendOptions.SendReliable);

    }

    public void SetCustomPropertiesLocal(Hashtable updatedProperties)
    {
        foreach (DictionaryEntry kv in updatedProperties)
        {
            // A null value deletes the key. Any other value inserts the key or overwrites it.
            if (kv.Value == null)
                _customProperties.Remove(kv.Key);
            else if (_customProperties.ContainsKey(kv.Key))
                _customProperties[kv.Key] = kv.Value;
            else
                _customProperties.Add(kv.Key, kv.Value);
        }
    }

    public int GetPenalty()
    {

        if (CustomProperties.TryGetValue(PENALTY_STRING, out object penalty))
        {
            return (int)penalty;
        }

        return 0;
    }

    public void SetPenalty(int amount)
    {

        Hashtable customProperties = new Hashtable();

        customProperties.Add(PENALTY_STRING, amount);

        SetCustomProperties(customProperties);
    }

    public int GetCurrentCheckpoint()
    {

        if (CustomProperties.TryGetValue(CHECKPOINT_INDEX_STRING, out object index))
        {
            return (int)index;
        }

        return -1;

    }

    public string GetCheckpointString()
    {

        if (CustomProperties.TryGetValue(CHECKPOINT_DATA_STRING, out object comparableForm))
        {
            return (string)comparableForm;
        }

        // "-1" matches the reset value OnSceneLoaded writes, so a bot with no checkpoint data
        // sorts the same as a freshly reset one in DisqualifyRemainingBots.
        return "-1";

    }

    public void UpdateCheckpoint(int index, string comparableForm)
    {

        Hashtable customProperties = new Hashtable();

        customProperties.Add(CHECKPOINT_INDEX_STRING, index);

        customProperties.Add(CHECKPOINT_DATA_STRING, comparableForm);

        SetCustomProperties(customProperties);

    }

    public int GetRound()
    {

        if (CustomProperties.TryGetValue(ROUND_STRING, out object round))
        {
            return (int)round;
        }

        return 0;

    }

    public void SetRound(int round)
    {

        Hashtable customProperties = new Hashtable();

        customProperties.Add(ROUND_STRING, round);

        SetCustomProperties(customProperties);

    }

    public bool GetFinished()
    {

        if (CustomProperties.TryGetValue(FINISHED_STRING, out object finished))
        {
            return (bool)finished;
        }

        return false;

    }

    public void SetFinished(bool isFinished)
    {

        var customProperties = new Hashtable();

        customProperties.Add(FINISHED_STRING, isFinished);

        SetCustomProperties(customProperties);

    }

    public bool GetDisqualified()
    {

        if (CustomProperties.TryGetValue(DISQUALIFIED_STRING, out object disqualified))
        {
            return (bool)disqualified;
        }

        return false;

    }

    public void SetDisqualified(bool isDisqualified)
    {

        var customProperties = new Hashtable();

        customProperties.Add(DISQUALIFIED_STRING, isDisqualified);

        SetCustomProperties(customProperties);

    }

    public double GetStartTime()
    {
        if (CustomProperties.TryGetValue(START_TIME_STRING, out object startTime))
        {
            // The -1 default means no start time has been set.
            return (double)startTime;
        }

        return -1;
    }

    public void SetStartTime(double startTime)
    {

        var customProperties = new Hashtable();

        customProperties.Add(START_TIME_STRING, startTime);

        SetCustomProperties(customProperties);

    }

    public int GetBatteryPercentage()
    {

        if (CustomProperties.TryGetValue(BATTERY_PERCENTAGE_STRING, out object batteryPercentage))
        {
            return (int)batteryPercentage;
        }

        return 0;

    }

    public void SetBatteryPercentage(int batteryPercentage)
    {

        var customProperties = new Hashtable();

        customProperties.Add(BATTERY_PERCENTAGE_STRING, batteryPercentage);

        SetCustomProperties(customProperties);

    }

    public BoatData GetBoatData()
    {
        if(CustomProperties.TryGetValue(BOAT_DATA_STRING, out object boatData))
        {
            // Boat data travels as a serialized string and is rebuilt on each read. If none is
            // stored, this returns null.
            return BoatData.Deserialize((string)boatData);
        }

        return null;
    }

    public void SetBoatData(BoatData boat)
    {

        var customProperties = new Hashtable();

        customProperties.Add(BOAT_DATA_STRING, BoatData.Serialize(boat));

        SetCustomProperties(customProperties);

    }

    public int GetMultiplayerFlagIndex()
    {

        if (CustomProperties.TryGetValue(FLAG_STRING, out object flagIndex))
        {
            return (int)flagIndex;
        }

        // Unlike FlagIndex, a missing flag here logs an error and returns 0 rather than -1.
        Debug.LogError("PlayerWrapper/GetMultiplayerFlagIndex: Failed to get flag data for player " + this.NickName);

        return 0;
    }
}
