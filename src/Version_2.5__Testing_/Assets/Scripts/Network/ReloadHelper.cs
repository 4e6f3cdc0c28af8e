/*
 * Starts the sync barrier when its scene starts and decides how to leave the reload step. A
 * disqualified offline player gets predicted bot results and goes to the podium. Otherwise the
 * master client loads the current course, looked up from room properties.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadHelper : MonoBehaviour
{
    void Start()
    {
        PlayerSynchronizer.Instance.SendSyncRequestEvent();
    }

    public void ReloadLastScene()
    {
        // Indexes the room's course list with its course number. Both properties must exist in the
        // current room.
        string[] courses = PhotonNetwork.CurrentRoom.CustomProperties[RoomPropertiesUtility.COURSES_KEY] as string[];
        int courseIndex = (int)PhotonNetwork.CurrentRoom.CustomProperties[RoomPropertiesUtility.COURSE_NUMBER_KEY];
        string courseName = courses[courseIndex];

        // In offline mode a local player in spectator mode counts as disqualified. The fade's
        // completion callback does the scene change.
        if (PhotonNetwork.OfflineMode && PlayerUtility.GetLocalPlayer().IsSpectator())
        {
            //Player disqualified;
            //set predicted race results for bots and set player points to 0 for leaderboaards
            Debug.Log("Player disqualified, setting predicted championship results.");
            ResultTracker.Instance.SetPredictedChampionshipBotResults(courseName);
            ResultTracker.Instance.SetLocalPlayerPointsToZero();
            LoadingScreen.Instance.FadeIn("You were disqualified\nLeaving the game").setOnComplete(() => SceneManager.LoadScene("Podium"));
            return;
        }

        if (PhotonNetwork.IsMasterClient)
        {
            // Only the master calls LoadLevel; other clients don't load the level here.
            PhotonNetwork.LoadLevel(courseName);
        }

    }
}
