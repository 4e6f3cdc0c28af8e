/*
 * Each frame, writes every player's nickname and one "Key, value" line per custom property into a
 * text display. It uses the player list fetched once in Start.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PeekPlayerBuilds : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _display;

    private List<IPlayer> _players;

    // Start is called before the first frame update
    void Start()
    {
        _players = PlayerUtility.GetPlayers();
    }

    // Update is called once per frame
    void Update()
    {
        // The text is rebuilt from scratch on every frame.
        string debugText = "";
        foreach (IPlayer player in _players)
        {
            debugText += player.NickName + "\n";
            foreach (System.Collections.DictionaryEntry prop in player.CustomProperties)
            {
                debugText += string.Format("Key: {0}, value: {1}\n", prop.Key, prop.Value);
            }
            debugText += "\n";
        }
        _display.text = debugText;
    }
}
