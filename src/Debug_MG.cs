/*
 * Steps a networked race session through an ordered list of courses and starts each race locally.
 * RaceManager acts only on the master client. It reads the "Courses" array and the current
 * "CourseNr" from the Photon room's custom properties, stores the next index and fades into that
 * course. When the list runs out, it leaves the room. RaceStarter plays the course music and
 * enables boat input for the local player when a race begins.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;

public class RaceManager : MonoBehaviour
{
    #region VirtualMethods

    public void LoadNextRace()
    {
        // Only the master client advances the course, so the next index is written once for the
        // whole room. The index is read back from the room properties, so "CourseNr" must already
        // hold an int.
        if (!PhotonNetwork.IsMasterClient) return;

        string[] levelTitles =
            PhotonNetwork.CurrentRoom.CustomProperties["Courses"] as string[];
        int nextLevel = (int)PhotonNetwork.CurrentRoom.CustomProperties["CourseNr"] + 1;

        // Example: with Courses {"A","B","C"} and CourseNr 1, nextLevel is 2 and "C" loads. With
        // CourseNr 2, nextLevel is 3, which is not less than 3, so the game ends.
        if (levelTitles.Length > nextLevel)
        {
            Hashtable properties = new Hashtable() { { "CourseNr", nextLevel } };

            PhotonNetwork.CurrentRoom.SetCustomProperties(properties);

            LoadingScreen.Instance.FadeInAndLoad(levelTitles[nextLevel]);
        }
        else
        {
            EndGame();
        }
    }


    public void EndGame()
    {
        PhotonNetwork.LeaveRoom(true);
    }
    #endregion
}

public class RaceStarter : MonoBehaviour
{
    [SerializeField] private AudioClip _music;
    [SerializeField] private AudioClip _startSound;
    [SerializeField] private float _timeBetweenPlayerStarts;

    public float TimeBetweenPlayerStarts => _timeBetweenPlayerStarts;

    public void StartMusic ()
    {
        if (_music != null && AudioManager.Instance != null)
        {
            AudioManager.PlayMusic(_music);
        }
    }
    
    public void StartRace()
    {
        if (PlayerManager.LocalPlayerInstance != null)
        {
            PlayerManager.LocalPlayerInstance.GetComponent<BoatInputHandler>().IsInputEnabled = true;
            Debug.Log("StartRace/StartRace: Input is now enabled for local player");
            AudioManager.PlaySoundEffect(_startSound, 1f);
        }
        else
        {
            // The error is logged only when the local participant counts as a player, so a
            // spectator without a boat gets no error.
            if (PlayerUtility.Instance != null && PlayerUtility.GetLocalPlayer().IsPlayer())
            {
                Debug.LogError("StartRace/StartRace: Can not enable input for local player as it is null!");
            }
        }
    }
}
