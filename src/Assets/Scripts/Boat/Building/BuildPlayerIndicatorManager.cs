/*
 * Fills player indicator slots when building starts. It takes every "Player"-tagged object that
 * has a BuildPlayerManager whose owner counts as a player, not a spectator. These players are
 * given slots in the order found, and the remaining slots are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildPlayerIndicatorManager : MonoBehaviour
{
    [SerializeField]
    List<BuildPlayerIndicator> _indicators = new List<BuildPlayerIndicator>();

    public void OnBuildStarted()
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        List<BuildPlayerManager> initilized = new();

        //Sort the players out that are not from the player team
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].TryGetComponent(out BuildPlayerManager player))
            {
                if (player.photonView.Owner.IsPlayer())
                {
                    initilized.Add(player);
                }
            }
        }

        //Display the remaining players
        for (int i = 0; i < initilized.Count; i++)
        {
            _indicators[i].gameObject.SetActive(true);
            _indicators[i].Initialize(initilized[i]);
        }


        //Hide the others
        for (int i = initilized.Count; i < _indicators.Count; i++)
        {
            _indicators[i].gameObject.SetActive(false);
        }
    }
}
