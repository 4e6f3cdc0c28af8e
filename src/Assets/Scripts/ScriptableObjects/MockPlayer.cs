/*
 * Implements IPlayer with fixed values: a nickname, an ID, a flag index and a logo index given at
 * construction, plus boat data that can be set and read. Every other member throws
 * NotImplementedException when called or read, so this type only works with code that uses the
 * members listed above.
 */
using ExitGames.Client.Photon;
using System;
using UnityEngine;

public class MockPlayer : IPlayer
{

    #region IPlayer
    /// <summary>
    /// The name, the ID and both indexes have private setters, so after construction they cannot
    /// change.
    /// </summary>
    public string NickName { get; private set; }
    public string UserID { get; private set; }

    /// <summary>
    /// Reading IsLocal or CustomProperties throws NotImplementedException instead of returning a
    /// value.
    /// </summary>
    public bool IsLocal => throw new System.NotImplementedException();

    public int LogoIndex { get; private set; }

    public int FlagIndex { get; private set; }

    public Hashtable CustomProperties => throw new System.NotImplementedException();

    #endregion

    /// <summary>
    /// The parameterless form sets empty strings and index 0, so reading these values never returns
    /// null.
    /// </summary>
    public MockPlayer()
    {
        UserID = "";
        NickName = "";
        FlagIndex = 0;
        LogoIndex = 0;
    }
    /// <summary>
    /// The arguments are stored as they are, without any check on range or null.
    /// </summary>
    public MockPlayer(string id, string nickname, int flagIndex, int logoIndex)
    {
        UserID = id;
        NickName = nickname;
        FlagIndex = flagIndex;
        LogoIndex = logoIndex;
    }

    public void DeleteRankAndPlace()
    {
        throw new System.NotImplementedException();
    }

    public int GetPlace()
    {
        throw new System.NotImplementedException();
    }

    public int GetRank()
    {
        throw new System.NotImplementedException();
    }

    public bool IsPlayer()
    {
        throw new System.NotImplementedException();
    }

    public bool IsSpectator()
    {
        throw new System.NotImplementedException();
    }

    public void SetCustomProperties(Hashtable updatedProperties)
    {
        throw new System.NotImplementedException();
    }

    public void SetCustomPropertiesLocal(Hashtable updatedProperties)
    {
        throw new System.NotImplementedException();
    }

    public void SetPlace(int place)
    {
        throw new System.NotImplementedException();
    }

    public void SetPlayerNumber(int number)
    {
        throw new System.NotImplementedException();
    }

    public void SetRank(int rank)
    {
        throw new System.NotImplementedException();
    }

    public void SetToSpectator()
    {
        throw new System.NotImplementedException();
    }

    public void SetToPlayer()
    {
        throw new System.NotImplementedException();
    }

    public int GetPenalty()
    {
        throw new System.NotImplementedException();
    }

    public void SetPenalty(int amount)
    {
        throw new System.NotImplementedException();
    }

    public int GetCurrentCheckpoint()
    {
        throw new System.NotImplementedException();
    }

    public string GetCheckpointString()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateCheckpoint(int index, string comparableForm)
    {
        throw new System.NotImplementedException();
    }

    public int GetRound()
    {
        throw new System.NotImplementedException();
    }

    public void SetRound(int round)
    {
        throw new System.NotImplementedException();
    }

    public bool GetFinished()
    {
        throw new System.NotImplementedException();
    }

    public void SetFinished(bool isFinished)
    {
        throw new System.NotImplementedException();
    }

    public bool GetDisqualified()
    {
        throw new System.NotImplementedException();
    }

    public void SetDisqualified(bool isDisqualified)
    {
        throw new System.NotImplementedException();
    }

    public double GetStartTime()
    {
        throw new System.NotImplementedException();
    }

    public void SetStartTime(double startTime)
    {
        throw new System.NotImplementedException();
    }

    public int GetBatteryPercentage()
    {
        throw new System.NotImplementedException();
    }

    public void SetBatteryPercentage(int batteryPercentage)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Boat data is the only state that can change after construction; it is null until SetBoatData
    /// is called.
    /// </summary>
    private BoatData _boatData;
    public BoatData GetBoatData()
    {
        return _boatData;
    }

    public void SetBoatData(BoatData boat)
    {
        // The reference is stored, so a later change to the same BoatData object is seen through
        // GetBoatData.
        _boatData = boat;
    }

    /// <summary>
    /// Like the other stubs, this throws, so callers must not expect a flag index here.
    /// </summary>
    public int GetMultiplayerFlagIndex()
    {
        throw new System.NotImplementedException();
    }
}
