/*
 * Holds and renders one scoreboard row. Initialize chooses a time or speed path from the result
 * type, fills name, value, flag, font style and disqualification, and stores the result last.
 * SetRank then writes rank and points both to the row and onto that stored result, so it needs
 * Initialize first. Time and max speed share one text field.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreboardItem : MonoBehaviour
{
    #region Properties

    public int Rank { get; private set; }
    public int Points { get; private set; }
    public string PlayerName { get; private set; }
    /// <summary>
    /// Read from the stored result, so it is only available after an Initialize method has run.
    /// </summary>
    public string UserID
    {
        get { return Result.UserID; }
    }
    public double Time { get; private set; }
    public float MaxSpeed { get; private set; }
    public bool Disqualified { get; private set; }
    public PlayerResult Result { get; set; }

    #endregion

    #region Variables

    [SerializeField]
    private TMP_Text _positionText = default;

    [SerializeField]
    private TMP_Text _nameText = default;

    [SerializeField]
    private Image _logoImage = default;

    [SerializeField]
    private Image _flagImage = default;

    [SerializeField]
    private TMP_Text _timeText = default;

    [SerializeField]
    private TMP_Text _pointText = default;

    [SerializeField]    
    private StickerCollection _logoOptions = default;

    [SerializeField]        
    private StickerCollection _flagOptions = default;

    #endregion



    /// <summary>
    /// Disqualification is read from the stored result, not the Disqualified property; such rows
    /// get rank -1, show "-" and score 0 points whatever is passed in.
    /// </summary>
    public void SetRank(int rank, int points)
    {
        if(Result.Disqualified)
        {
            Rank = -1;
            Result.Rank = -1;
            _positionText.text = "-";

            Points = 0;
            Result.Points = 0;
            _pointText.text = "0";

            return;
        }

        Rank = rank;
        Result.Rank = rank;
        _positionText.text = $"{rank}.";

        Points = points;
        Result.Points = points;
        _pointText.text = $"{points}";
    }

    public void SetName(string playerName)
    {
        PlayerName = playerName;
        _nameText.text = playerName;
    }

    /// <summary>
    /// Keeps the raw time for sorting and shows it formatted by PlayerResult.FormatTime.
    /// </summary>
    public void SetTime(double time)
    {
        Time = time;
        _timeText.text = PlayerResult.FormatTime(time);
    }

    /// <summary>
    /// Any exception from the lookup, such as an out-of-range index, is logged and leaves the
    /// sprite unchanged.
    /// </summary>
    [Obsolete("Flag index is no longer supported. Use name instead.")]
    public void SetFlag(int flagIndex)
    {
        try
        {
            _flagImage.sprite = SaveManager.Instance.ShopInventory.GetFlagItems()[flagIndex].Icon;
        }
        catch(Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void SetFlag(string flagName)
    {
        _flagImage.sprite = SaveManager.Instance.ShopInventory.GetFlagByName(flagName).Icon;
    }

    public void SetLogo(int logoIndex)
    {
    }

    /// <summary>
    /// Writes into the time text, so a speed row shows its speed where a time row shows its time.
    /// </summary>
    public void SetMaxSpeed(float maxSpeed)
    {
        MaxSpeed = maxSpeed;
        _timeText.text = PlayerResult.FormatSpeed(maxSpeed);
    }

    public void SetDisqualified(bool disqualified)
    {
        Disqualified = disqualified;
    }

    public void SetStyle(string userId)
    {        
        FontStyles style = FontStyles.Normal;
        // The local player's own row is drawn bold in every text column.
        if(userId == PlayerUtility.GetLocalPlayer().UserID)
        {
            style = FontStyles.Bold;
        }

        _positionText.fontStyle = style;
        _nameText.fontStyle = style;
        _timeText.fontStyle = style;
        _pointText.fontStyle = style;
    }

    /// <summary>
    /// Types other than TIME and MAX_SPEED leave the row unfilled and Result unset.
    /// </summary>
    public void Initialize(PlayerResult result)
    {
        switch(result.Type)
        {
            case Course.ResultType.TIME:
                InitializeWithTime(result);
                break;
            case Course.ResultType.MAX_SPEED:
                InitializeWithSpeed(result);
                break;
        }
    }

    private void InitializeWithTime(PlayerResult result)
    {
        SetName(result.PlayerName);
        SetTime(result.Time);
        // A FlagIndex of -1 selects the flag by name instead of by index.
        if (result.FlagIndex != -1)
        {
            SetFlag(result.FlagIndex);
        }
        else
        {
            SetFlag(result.FlagName);
        }

        SetLogo(result.LogoIndex);
        SetStyle(result.UserID);
        SetDisqualified(result.Disqualified);
        Result = result;
    }

    private void InitializeWithSpeed(PlayerResult result)
    {
        SetName(result.PlayerName);
        SetMaxSpeed(result.MaxSpeed);
        if (result.FlagIndex != -1)
        {
            SetFlag(result.FlagIndex);
        }
        else
        {
            Debug.Log("Flag name: " + result.FlagName);
            SetFlag(result.FlagName);
        }

        SetLogo(result.LogoIndex);
        SetStyle(result.UserID);
        SetDisqualified(result.Disqualified);
        Result = result;
    }

    /// <summary>
    /// Sets no time or speed value and hides the time text, so only name, flag, style and
    /// disqualification are filled.
    /// </summary>
    public void InitializeForLeaderboard(PlayerResult result)
    {
        ShowTime(false);

        SetName(result.PlayerName);
        if (result.FlagIndex != -1)
        {
            SetFlag(result.FlagIndex);
        }
        else
        {
            SetFlag(result.FlagName);
        }

        SetLogo(result.LogoIndex);
        SetStyle(result.UserID);
        SetDisqualified(result.Disqualified);
        Result = result;
    }

    public void ShowPoints(bool value)
    {
        _pointText.gameObject.SetActive(value);
    }

    public void ShowTime(bool value)
    {
        _timeText.gameObject.SetActive(value);
    }
}
