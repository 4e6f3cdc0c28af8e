/*
 * Holds one player's race result and orders results by points. Name, user ID, logo, flag index and
 * flag name are read from the player data on each access, so SetPlayerData changes them too. The
 * static helpers format time and speed for display.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

public class PlayerResult: IComparable<PlayerResult>
{
    #region Variables
    private IPlayer _playerData;
    public Course.ResultType Type { get; set; }
    public int Points { get; set; }
    public int Rank { get; set; }
    public int Place { get; set; }
    public double Time { get; set; }
    public double Penalty { get; set; }
    public float MaxSpeed { get; set; }
    public string PlayerName { get => _playerData.NickName; }
    public string UserID { get => _playerData.UserID; }
    public bool Disqualified { get; set; }
    public int LogoIndex { get => _playerData.LogoIndex; }
    public int FlagIndex { get => _playerData.FlagIndex; }
    public string FlagName { get => _playerData.GetBoatData().Flag; }
    #endregion Variables

    #region Constructors
    public PlayerResult(IPlayer playerData, double time, double penalty, float topSpeed, bool disqualified = false, Course.ResultType type = Course.ResultType.TIME)
    {
        _playerData = playerData;
        Type = type;
        Time = time;
        MaxSpeed = topSpeed;
        Disqualified = disqualified;
        Penalty = penalty;
    }

    /// <summary>
    /// Chains to the shorter constructor, then adds place, rank and points.
    /// </summary>
    public PlayerResult(IPlayer playerData, double time, double penalty, float topSpeed, bool disqualified, Course.ResultType type, int place, int rank, int points) : this(playerData, time, penalty, topSpeed, disqualified, type)
    {
        Place = place;
        Rank = rank;
        Points = points;
    }
    #endregion Constructors

    #region Getters / Setters
    public IPlayer GetPlayerData() => _playerData;
    public void SetPlayerData(IPlayer data) { _playerData = data; }
    
    public string GetMaxSpeedFormatted()
    {
        return FormatSpeed(MaxSpeed);
    }

    public string GetTimeFormatted()
    {
        return FormatTime(Time);
    }
    #endregion Getters / Setters

    /// <summary>
    /// Compares points only, in ascending order. Equal points compare as equal whatever the time,
    /// and a null other sorts before this result.
    /// </summary>
    public int CompareTo(PlayerResult other)
    {
        if (other == null) return 1;
        else if(Points == other.Points) { return 0; }
        else if(Points < other.Points) { return -1; }
        else { return 1; }
    }

    /// <summary>
    /// Gives minutes, seconds and hundredths, each floored rather than rounded: 125.678 gives
    /// 02:05:67.
    /// </summary>
    public static string FormatTime(double time)
    {
        string mins = Math.Floor(time / 60).ToString("00");
        string secs = Math.Floor(time % 60).ToString("00");
        string milliSecs = ((Math.Floor(time * 100) % 100)).ToString("00");

        return $"{mins}:{secs}:{milliSecs}";
    }

    public static string FormatSpeed(double speed)
    {
        // N2 gives two decimals with the current culture's separators, so 12.5 becomes 12.50 km/h.
        return $"{speed:N2} km/h";
    }
}
