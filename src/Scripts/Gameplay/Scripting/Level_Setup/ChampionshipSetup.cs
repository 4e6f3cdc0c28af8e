/*
 * Prepares the championship after the pre-round. Start sends a sync request. SetupPlayers cuts the
 * field to a power-of-two count, records the pre-round results and turns the remaining players
 * into spectators. Offline, a local player who is now a spectator is faded to the Podium scene.
 * Otherwise the master client loads the next course listed in the room properties after a short
 * delay.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class ChampionshipSetup : MonoBehaviour
{
    void Start()
    {
        PlayerSynchronizer.Instance.SendSyncRequestEvent();
    }

    public void SetupPlayers()
    {
        GameManager.SetDesiredPlayerCountToSmallestPo2();

        // Runs before the remaining players become spectators, because the results loop skips
        // anyone who is already a spectator at that point.
        SetPreChampionshipResults();

        GameManager.SetRemainingPlayersToSpectator();

        if (PhotonNetwork.OfflineMode && PlayerUtility.GetLocalPlayer().IsSpectator())
        {
            // Offline, the disqualified local player's pre-round results are dropped before the
            // Podium scene loads.
            ResultTracker.Instance.GetResults().Remove("ChampionshipPreRound");

            LoadingScreen.Instance.FadeIn("You were disqualified\nLeaving the game").setOnComplete(() =>
            {
                SceneManager.LoadScene("Podium");
            });
            return;
        }

        if (PhotonNetwork.IsMasterClient)
        {
            // Only the master client advances the course, after a 0.25 second delay.
            LeanTween.delayedCall(0.25f, LoadChampionshipScene);
        }

    }

    private void SetPreChampionshipResults()
    {
        // Picks the point table index from the field size. For example, 4 desired players gives
        // index 3, and any size other than 2, 4 or 8 gives index 1.
        int pointID = GameManager.DesiredPlayerCount switch
        {
            2 => 2,
            4 => 3,
            8 => 4,
            _ => 1
        };

        foreach (IPlayer player in PlayerUtility.GetPlayers())
        {
            if (!player.IsSpectator())
            {
                Debug.Log($"{nameof(SetPreChampionshipResults)}: {player.NickName} place: {player.GetPlace()}, rank: {player.GetRank()}");
                // Rank is place plus one, so place 0 gets rank 1.
                PlayerResult playerResult = new PlayerResult(player, 0, 0, 0)
                {
                    Place = player.GetPlace(),
                    Rank = player.GetPlace() + 1
                };

                // Only players placed at or beyond the desired count get table points. For
                // example, with 4 desired players, places 4 and up get the points at index 3.
                if (player.GetPlace() >= GameManager.DesiredPlayerCount)
                {
                    playerResult.Points = ResultTracker.Instance.PointTable.points[pointID];
                }

                ResultTracker.Instance.RegisterResult("ChampionshipPreRound", playerResult);
            }
        }
    }

    public void LoadChampionshipScene()
    {
        string[] courses = PhotonNetwork.CurrentRoom.CustomProperties["Courses"] as string[];
        // CourseNr is increased and written back before loading, so a stored value of 0 loads
        // courses[1].
        int courseNr = (int)PhotonNetwork.CurrentRoom.CustomProperties["CourseNr"] + 1;
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable() { { "CourseNr", courseNr } });
        PhotonNetwork.LoadLevel(courses[courseNr]);
    }
}
