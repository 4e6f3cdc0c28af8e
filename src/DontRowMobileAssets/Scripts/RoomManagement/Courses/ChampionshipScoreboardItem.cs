/*
 * Shows one racer's name in the bracket, struck through when that racer is disqualified and bold
 * for the local player; SetResult styles a stored result, while SetPlayerName styles a live
 * player.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChampionshipScoreboardItem : MonoBehaviour
{
    private TMP_Text _nameText;

    /// <summary>
    /// Expects the text component on the same object.
    /// </summary>
    void Awake()
    {
        _nameText = GetComponent<TMP_Text>();
    }

    public void SetResult(PlayerResult result, bool disqualified)
    {
        if (result == null)
        {
            return;
        }

        _nameText.text = result.PlayerName;
        FontStyles newFontStyle = FontStyles.Normal;
        if (disqualified)
        {
            newFontStyle |= FontStyles.Strikethrough;
        }
        if (result.UserID == PlayerUtility.GetLocalPlayer().UserID)
        {
            newFontStyle |= FontStyles.Bold;
        }
        _nameText.fontStyle = newFontStyle;
    }

    public void SetPlayerName(IPlayer player)
    {
        _nameText.text = player.NickName;
        if (player.IsLocal)
        {
            _nameText.fontStyle = FontStyles.Bold;
        }
    }
}
