using Photon.Pun;
using UnityEngine;

public class SlalomPlayerPlaceModifier : MonoBehaviour
{
    [SerializeField]
    private int _maxSinglePlayerStartingPlace = 3;

    void Awake()
    {
        // Only in offline mode.
        if (PhotonNetwork.OfflineMode)
        {
            ReorderPlayerPlacesForSinglePlayer();
        }
    }

    //==========Workaround==========
    /// <summary>
    /// Currently all player starting places are loaded from the Photon room.
    /// This needs to be changed in the long run, so this workaround is a short term solution to limit the starting place
    /// of the player to a certain maximum.
    /// </summary>
    private void ReorderPlayerPlacesForSinglePlayer()
    {
        int playerPlace = PlayerUtility.GetLocalPlayer().GetPlace();

        // Caps the local player's place. With a max of 3 and the player at 6, bots at 3, 4 and 5
        // move to 4, 5 and 6, and the player takes 3. Unique places stay unique.
        if (playerPlace > _maxSinglePlayerStartingPlace)
        {
            Debug.Log("Modifying player place from " + playerPlace + " to " + _maxSinglePlayerStartingPlace);
            foreach (Bot bot in PlayerUtility.GetBots())
            {
                int botPlace = bot.GetPlace();
                if (botPlace >= _maxSinglePlayerStartingPlace && botPlace < playerPlace)
                {
                    bot.SetPlace(botPlace + 1);
                    Debug.Log("Modifying bot place to " + (botPlace + 1));
                }
            }
            PlayerUtility.GetLocalPlayer().SetPlace(_maxSinglePlayerStartingPlace);
        }
    }

}
