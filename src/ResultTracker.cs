/*
 * Collects race results per course key across scene loads and turns them into totals, ranks and
 * knockout-round progressions. RegisterResult fills a dictionary from course key to result list.
 * Championship rounds use keys made of GameManager.CourseName plus the round's player count, such
 * as the course name followed by "4". SetChampionshipResults reads the current round's list,
 * awards points from the PointTable chosen in Awake, turns eliminated players into spectators and
 * halves GameManager.DesiredPlayerCount, so the next round reads the next key. GetSumResults and
 * SetRanksAndPlaces total points per UserID over every key, and all collected results are written
 * to a CSV file when the object is destroyed.
 */
using Dreamteck.Splines;
using Photon.Pun;
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(DestroyAfterGameOver))]
public class ResultTracker : MonoBehaviour
{
	public static ResultTracker Instance { get; private set; }
	public PointTable PointTable { get; private set; }

	#region Inspector

	[SerializeField] PointTable _multiplayerPointTable;
	[SerializeField] PointTable _campaignPointTable;

	#endregion

	#region Private Fields

	/// <summary>
	/// Each course key maps to every result registered for it, in registration order. A player
	/// appears once in each course list they finished, so the totals below are built by grouping on
	/// UserID across all lists.
	/// </summary>
	private Dictionary<string /*course*/, List<PlayerResult>> _playerResults = new Dictionary<string,List<PlayerResult>>();

	#endregion

	#region MonoBehaviour CallBacks

	/// <summary>
	/// The table is picked once here, so a mode change after Awake does not switch point values for
	/// this tracker.
	/// </summary>
	void Awake()
	{
		Instance = this;

		// if we are in campaign mode we need to use the appropriate point values
		if (RoomPropertiesUtility.IsCampaignMode())
		{
			PointTable = _campaignPointTable;
		}
		else
		{
			PointTable = _multiplayerPointTable;
		}
	}

	private void Start()
	{
		// Keeping the object across scene loads lets results from every course of a session
		// accumulate in one dictionary.
		DontDestroyOnLoad(gameObject);
	}

	private void OnDestroy()
	{
		// The CSV is written only when at least one course key has been registered.
		if (_playerResults != null && _playerResults.Count > 0)
		{
			SaveCurrentResultsAsCSV();
		}
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Sorting of results into a Dictionary[CourseName, Results(Player, time, punishment)] 
	/// </summary>
	/// <param name="courseName"></param>
	/// <param name="result"></param>
	public void RegisterResult(string courseName, PlayerResult result)
	{
		// No duplicate check is made, so registering the same player twice for a course adds a
		// second entry, and both count toward the totals.
		if (!_playerResults.ContainsKey(courseName))
		{
			_playerResults.Add(courseName, new List<PlayerResult>());
		}

		_playerResults[courseName].Add(result);
		Debug.Log($"ResultTracker: result registered for {result.PlayerName} ({result.UserID})");
	}

	/// <summary>
	/// Only the points are cleared: the results stay in the list, so HasFinished still reports
	/// true, and time and penalty still count in GetSumResults.
	/// </summary>
	public void DeleteCoursePoints(string courseName)
	{
		if (_playerResults.ContainsKey(courseName))
		{
			foreach (PlayerResult result in _playerResults[courseName])
			{
				result.Points = 0;
			}
			Debug.Log("ResultTracker: Results for " + courseName + " have been removed");
		}
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Returns the live dictionary, so changes made by the caller change the tracker's own data.
	/// </summary>
	public Dictionary<string, List<PlayerResult>> GetResults()
	{
		return _playerResults;
	}

	/// <summary>
	/// Returns all results of the given course. Null if course does not exist
	/// </summary>
	/// <param name="courseName"></param>
	/// <returns></returns>
	public List<PlayerResult> GetResults(string courseName)
	{
		// The returned list is the stored one. SetChampionshipResults and SaveCurrentResultsAsCSV
		// sort it in place.
		if (_playerResults.TryGetValue(courseName, out var list))
		{
			return list;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Returns one aggregated result per UserID with Rank and Place filled in. Results with an
	/// empty UserID are skipped. The returned dictionary is unordered; the sorted order exists only
	/// in Rank and Place.
	/// </summary>
	public Dictionary<string, PlayerResult> GetSumResults()
	{
		var idResults = new Dictionary<string, PlayerResult>();
		foreach (var pair in _playerResults)
		{
			foreach (var result in pair.Value)
			{
				// In editor launched matches without master client, do not have any player data and should be ignored
				// otherwise its a problem with the rank calculation, because verifying the uniqueness of players before everyone left the room
				if (!string.IsNullOrEmpty(result.UserID))
				{
					if (!idResults.ContainsKey(result.UserID))
					{
						// The player's first result is copied, so adding later courses onto it
						// leaves the stored per-course results unchanged.
						var copy = new PlayerResult(result.GetPlayerData(), result.Time, result.Penalty, result.MaxSpeed, 
							false, Course.ResultType.TIME);
						copy.Points = result.Points;
						idResults.Add(result.UserID, copy);
					}
					else
					{
						var curResult = idResults[result.UserID];
						// Points, time and penalty are summed across courses, while MaxSpeed keeps
						// the highest value seen.
						curResult.Points += result.Points;
						curResult.Time += result.Time;
						curResult.Penalty += result.Penalty;
						if (curResult.MaxSpeed < result.MaxSpeed)
						{
							curResult.MaxSpeed = result.MaxSpeed;
						}
					}
				}
			}
		}

		// sort to find ranks
		var finalResult = new List<PlayerResult>();
		foreach (var pResult in idResults.Values)
		{
			finalResult.Add(pResult);
		}
		// The negated comparison sorts by points in descending order. List.Sort is not stable, so
		// players with equal points can come out in any order, and their Place values may differ
		// between calls.
		finalResult.Sort(delegate (PlayerResult result1, PlayerResult result2)
		{
			return -result1.Points.CompareTo(result2.Points);
		});

		// set ranks
		var currentRank = 1;
		// Starting from int.MaxValue makes the first entry open a new rank. The ranks are
		// one-based and shared on ties: points 10, 8, 8, 5 give ranks 1, 2, 2, 4 and places 0, 1,
		// 2, 3.
		var lastPoints = int.MaxValue;
		for (int place = 0; place < finalResult.Count; place++)
		{
			var result = finalResult[place];
			var points = result.Points;
			if (points != lastPoints)
			{
				currentRank = place + 1;
			}

			// These are the same objects stored in idResults, so setting the ranks here fills in
			// the returned dictionary.
			result.Rank = currentRank;
			result.Place = place;
			lastPoints = points;
		}

		return idResults;
	}

	/// <summary>
	/// For a given trophy race (Knockout) and a place this method returns the last results of a player on that course and place.
	/// If the player was disqualified it will return the result of the next round otherwise the next result with the same place.
	/// Returns null if no result was found.
	/// </summary>
	/// <param name="courseName"></param>
	/// <param name="place"></param>
	/// <returns></returns>
	public PlayerResult GetChampionshipResult(string courseName, int place)
	{
		// Returns null when nothing has been registered for the course key yet.
		if (_playerResults.TryGetValue(courseName, out var list))
		{
			var results = list;
		}
		else
		{
			Debug.Log("ResultTracker: HasFinished returned with null. There are no results yet.");
			return null;
		}

		IPlayer opponentPlayer = null;
		// If several non-spectators report the same place, the last one in the player list is
		// used.
		foreach (var player in PlayerUtility.GetPlayers())
		{
			if (!player.IsSpectator() && player.GetPlace() == place)
			{
				opponentPlayer = player;
			}
		}

		if (opponentPlayer != null)
		{
			// Returns that player's first result on the course. If the player has no result there,
			// the method falls through and returns null.
			foreach (var result in list)
			{
				if (result.UserID == opponentPlayer.UserID)
				{
					Debug.Log($"ResultTracker: HasFinished returned with true. Opponent: {opponentPlayer.NickName} ({opponentPlayer.UserID})");
					return result;
				}
			}
			Debug.Log($"ResultTracker: HasFinished returned with false. Opponent: {opponentPlayer.NickName} ({opponentPlayer.UserID}) not found");
		}

		Debug.Log($"ResultTracker: HasFinished returned with false. There is no player on place: {place}");
		return null;
	}

	/// <summary>
	/// Returns true if user has finished the given course
	/// </summary>
	/// <param name="courseName"></param>
	/// <param name="userID"></param>
	/// <returns></returns>
	public bool HasFinished(string courseName, string userID)
	{
		// True as soon as any result on the course carries the given UserID. An unknown course
		// counts as not finished.
		if (_playerResults.TryGetValue(courseName, out var list))
		{
			var results = list;
		}
		else
		{
			Debug.Log("ResultTracker: HasFinished returned with false. There are no results yet.");
			return false;
		}
		foreach (var result in list)
		{
			if (result.UserID == userID)
			{
				return true;
			}
		}
		Debug.Log($"ResultTracker: HasFinished returned with false. {userID} not found");

		return false;
	}

	/// <summary>
	/// Removes the points from the PlayerResults of the specified course.
	/// </summary>
	/// <param name="courseName"></param>
	public void RemoveQualifiedPoints(string courseName)
	{
		_playerResults.TryGetValue(courseName, out List<PlayerResult> results);
		if (results == null)
		{
			Debug.LogError($"ResultTracker/RemoveQualifiedPoints: Invalid coursename \"{courseName}\"");
			return;
		}

		// Only players who are not disqualified lose their points. After a knockout round, this
		// leaves the round's points with the eliminated players, while the qualifiers carry none
		// forward.
		for (int i = 0; i < results.Count; i++)
		{
			if (!results[i].Disqualified)
			{
				results[i].Points = 0;
			}
		}
	}

	/// <summary>
	/// Totals points per UserID over all courses, then writes a rank and place to each player still
	/// in the room. Note that these ranks are zero-based, unlike the one-based ranks of
	/// GetSumResults.
	/// </summary>
	public void SetRanksAndPlaces()
	{
		var idResults = new Dictionary<string, PlayerStatistic>();
		foreach (KeyValuePair<string, List<PlayerResult>> pair in _playerResults)
		{
			foreach (PlayerResult result in pair.Value)
			{
				if (!idResults.ContainsKey(result.UserID))
				{
					var idResult = new PlayerStatistic(result.UserID);
					idResults.Add(result.UserID, idResult);
				}
				idResults[result.UserID].Points += result.Points;
			}
		}

		// sort to find ranks
		var finalResult = new List<PlayerStatistic>(idResults.Values);
		finalResult.Sort(delegate (PlayerStatistic result1, PlayerStatistic result2)
		{
			return -result1.Points.CompareTo(result2.Points);
		});

		// set ranks
		var newRank = 0;
		var playersOnRank = 0;
		// At least one result must exist, because the first entry is indexed directly. Trace for
		// points 10, 8, 8, 5: ranks 0, 1, 1, 3. A drop in points sets the rank to the count of
		// players ahead, and a tie keeps the previous rank.
		finalResult[0].Rank = newRank;
		for (int i = 1; i < finalResult.Count; i++)
		{
			playersOnRank++;
			if (finalResult[i].Points < finalResult[i - 1].Points)
			{
				newRank = playersOnRank;
			}
			finalResult[i].Rank = newRank;
		}

		// set rank to photon player so that it can be displayed
		var place = 0;
		// Places count up only for participants found in the room as players, so a player who left
		// is skipped and the remaining places stay contiguous from 0.
		for (int i = 0; i < finalResult.Count; i++)
		{
			foreach (var player in PlayerUtility.GetPlayers())
			{
				if (player.IsPlayer() && player.UserID == finalResult[i].UserID)
				{
					player.SetRank(finalResult[i].Rank);
					player.SetPlace(place);
					place++;
					break;
				}
			}
		}

		// set spectators to NA
		foreach (var player in PlayerUtility.GetPlayers())
		{
			if (player.IsSpectator())
			{
				player.DeleteRankAndPlace();
			}
		}
	}

	/// <summary>
	/// Closes one knockout round. DesiredPlayerCount is the size of the round that just finished: 8
	/// for quarterfinals, 4 for semifinals, 2 for the final. The method scores the players, moves
	/// qualifiers to their next-round places and halves the count.
	/// </summary>
	public void SetChampionshipResults()
	{
		int roundLocation;
		// roundLocation indexes PointTable.points. Eliminated players get points[roundLocation]
		// and qualifiers get points[roundLocation - 1]. Example: in a 4-player round, losers get
		// points[2] and winners points[1].
		switch (GameManager.DesiredPlayerCount)
		{
			case 4:
				roundLocation = 2; // semi
				break;
			case 2:
				roundLocation = 1; // final
				break;
			case 8:
				roundLocation = 3; // quart
				break;
			default:
				roundLocation = 1;
				break;
		}

		Func<int, int> PlaceUpFunction;
		// PlaceUpFunction maps a place in this round to the qualifier's place in the next round.
		// Any other count keeps the place unchanged.
		switch (GameManager.DesiredPlayerCount)
		{
			case 4:
				PlaceUpFunction = GetNextRoundPlaceSemiFinal;
				break;
			case 2:
				PlaceUpFunction = GetNextRoundPlaceFinal;
				break;
			case 8:
				PlaceUpFunction = GetNextRoundPlaceQuaterFinal;
				break;
			default:
				PlaceUpFunction = (int place) => { return place; };
				break;
		}

		// The results for this round's key must exist: the list is sorted straight away, with no
		// null check.
		List<PlayerResult> results = GetResults(GameManager.CourseName + GameManager.DesiredPlayerCount);
		List<IPlayer> playersList = PlayerUtility.GetPlayers();

		// Sorting them by place & determining qualifiers
		results.Sort(delegate (PlayerResult emp1, PlayerResult emp2)
		{
			return -emp1.Place.CompareTo(emp2.Place);
		});

		var qualifiedPlayers = 0;
		var currSpectatorPlace = GameManager.StartingPlayerCount - 1;
		for (int i = 0; i < results.Count; i++)
		{
			for (int j = 0; j < playersList.Count; j++)
			{
				if (playersList[j].IsSpectator())
				{
					continue;
				}

				if (playersList[j].UserID == results[i].UserID)
				{
					if (results[i].Disqualified)
					{
						// Set place and rank manually
						if (PhotonNetwork.IsMasterClient)
						{
							playersList[j].SetPlace(currSpectatorPlace);
							playersList[j].SetRank(currSpectatorPlace + 1);
							playersList[j].SetToSpectator();
						}

						Debug.Log("ResultTracker/SetChampionshipResults: Setting ponts to \"" +
							playersList[j].NickName + "\" for place (" + currSpectatorPlace + ") --> Will spectate next round");
						results[i].Points = PointTable.points[roundLocation];
						currSpectatorPlace--;
					}
					else
					{
						// Set place and rank manually
						int place = PlaceUpFunction(results[i].Place);
						if (PhotonNetwork.IsMasterClient)
						{
							playersList[j].SetPlace(place);
							playersList[j].SetRank(place + 1);
						}

						Debug.Log("ResultTracker/SetChampionshipResults: Setting ponts to \"" +
							playersList[j].NickName + "\" for place (" + results[i].Place + " --> " + place + ")");
						results[i].Points = PointTable.points[roundLocation - 1];
						qualifiedPlayers++;
					}
				}
			}
		}

		// More qualifiers than half the field, for example 3 of 4, means two players were mapped
		// to the same next-round place. qualifiedPlayers keeps its count from before the conflicts
		// are resolved, and the checks below use that count.
		if (qualifiedPlayers > GameManager.DesiredPlayerCount / 2f && GameManager.DesiredPlayerCount > 1)
		{
			Debug.LogError($"More than half of the players are qualified ({qualifiedPlayers}/{GameManager.DesiredPlayerCount}). Trying to resolve conflicts...");

			ResolveChampionshipConflicts();
		}

		// Point reset (only leave one with points)
		// handle special case here
		if (qualifiedPlayers > 1)
		{
			RemoveQualifiedPoints(GameManager.CourseName + GameManager.DesiredPlayerCount);
		}

		// ROUND EXTENSIONS
		// Final Eight-Player-Tournament
		if (GameManager.DesiredPlayerCount == 8 && qualifiedPlayers == 3)
		{
			// Semifinals become Underdog matches with ranking point
		}
		else
		{
			// Final Eight-Player-Tournament
			if (GameManager.DesiredPlayerCount == 8 && qualifiedPlayers == 2)
			{
				// For each semifinal slot from 0 to 3, find the non-disqualified result whose
				// quarterfinal place maps to that slot. A slot stays null if no qualifier lands
				// there.
				PlayerResult[] qualResults = new PlayerResult[4];
				qualResults[0] = results.Find(res => GetNextRoundPlaceQuaterFinal(res.Place) == 0 && !res.Disqualified);
				qualResults[1] = results.Find(res => GetNextRoundPlaceQuaterFinal(res.Place) == 1 && !res.Disqualified);
				qualResults[2] = results.Find(res => GetNextRoundPlaceQuaterFinal(res.Place) == 2 && !res.Disqualified);
				qualResults[3] = results.Find(res => GetNextRoundPlaceQuaterFinal(res.Place) == 3 && !res.Disqualified);


				// && binds tighter than ||, so this checks whether slots 0 and 1 are both filled
				// or slots 2 and 3 are both filled. If so, the semifinal is filled with
				// placeholder results and the qualifiers go straight to a final.
				if (qualResults[0] != null && qualResults[1] != null || qualResults[2] != null && qualResults[3] != null)
				{
					for (int i = 0; i < 4; i++)
					{
						// Each placeholder takes slot i as its place and rank, and takes a
						// qualifier's player data when that slot has one, so the 4-player key
						// holds four entries.
						var mock = new PlayerResult(new MockPlayer(), 0, 0, 0,false, Course.ResultType.TIME);
						mock.Place = i;
						mock.Rank = i;
						if (qualResults[i] != null)
						{
							mock.SetPlayerData(qualResults[i].GetPlayerData());
						}
						RegisterResult(GameManager.CourseName + 4.ToString(), mock);
					}

					if (PhotonNetwork.IsMasterClient)
					{
						foreach (var player in playersList)
						{
							// On the master, players at next-round places 2 and 3 move to 0 and 1,
							// which are the two places of the final.
							if (player.IsPlayer() && player.GetPlace() == 2)
							{
								player.SetPlace(0);
							}
							else if (player.IsPlayer() && player.GetPlace() == 3)
							{
								player.SetPlace(1);
							}
						}
					}

					// The count is set directly to 2 and the method returns early, so the halving
					// below is skipped.
					GameManager.DesiredPlayerCount = 2;

					Debug.Log("ResultTracker/SetChampionshipResults: Setting desired player count to: " + GameManager.DesiredPlayerCount);
					return;
				}
			}
			else if (GameManager.DesiredPlayerCount == 4 && qualifiedPlayers == 1 && GameManager.StartingPlayerCount == 2)
			{
				// Special Case - Two-Player-Tournament
				PlayerResult qualResult = results.Find(res => !res.Disqualified);
				// Results without a UserID are skipped when the eliminated player is chosen.
				PlayerResult disqualResult = results.Find(res => res.Disqualified && !string.IsNullOrEmpty(res.UserID));

				qualResult.Points = PointTable.points[0];
				disqualResult.Points = PointTable.points[1];
			}
			else if (GameManager.StartingPlayerCount == 3 && qualifiedPlayers == 2)
			{
				// Special Case - Three-Player-Tournament
				results.Find(res => res.Disqualified && !string.IsNullOrEmpty(res.UserID)).Points = PointTable.points[2];
			}
			else if (GameManager.StartingPlayerCount == 3 && qualifiedPlayers == 1)
			{
				// Special Case - Three-Player-Tournament
				int offset = 1;
				// The list is still in descending place order. With places 2, 1, 0 and place 0 as
				// the only qualifier, place 2 gets points[1], place 1 gets points[2] and place 0
				// gets points[0].
				for (int i = 0; i < results.Count; i++)
				{
					if (results[i].Disqualified)
					{
						results[i].Points = PointTable.points[offset];
						offset++;
					}
					else
					{
						results[i].Points = PointTable.points[0];
					}
				}
			}
			else if (qualifiedPlayers == 1)
			{
				// A single remaining qualifier has its points replaced with points[0], the top
				// value in the table.
				PlayerResult qualResult = results.Find(res => !res.Disqualified);
				qualResult.Points = PointTable.points[0];
			}
		}
		// Integer halving moves to the next round's key: 8 becomes 4, 4 becomes 2, and 2 becomes
		// 1.
		GameManager.DesiredPlayerCount /= 2;
		Debug.Log("ResultTracker/SetChampionshipResults: Setting desired player count to: " + GameManager.DesiredPlayerCount);
	}

	/// <summary>
	/// Resolves conflicts where two players qualified for the same place of the next round
	/// by disqualifying one of them based on their completion time.
	/// </summary>
	private void ResolveChampionshipConflicts()
	{
		// Any exception, such as a player without a result in this round, is caught and logged,
		// and the round then continues with the players as they stand.
		try
		{
			PrintAllResults();

			// Remember that the desired player count has not yet been halved at this time
			var decidedConflicts = 0;
			var results = GetResults(GameManager.CourseName + GameManager.DesiredPlayerCount);
			var players = PlayerUtility.GetPlayers();
			foreach (var player in players)
			{
				if (player.IsSpectator())
					continue;

				// A conflict means another participant marked as a player holds the same place as
				// this one, as set for the next round.
				var conflictingPlayer = players.Find(p => p != player && p.IsPlayer() && p.GetPlace() == player.GetPlace());
				if (conflictingPlayer != null)
				{
					Debug.Log($"ResultTracker/ResolveChampionshipConflicts: Conflict found between {player.NickName} and {conflictingPlayer.NickName}. Both qualified to the same place for the next round.");
					var playerResult = results.Find(r => r.UserID == player.UserID);
					var conflictingResult = results.Find(r => r.UserID == conflictingPlayer.UserID);
					// Each pair is met twice, once from each side. By the second time one of them
					// is already disqualified, so each pair is decided and counted once.
					if (playerResult.Disqualified || conflictingResult.Disqualified)
						continue;

					// The slower time is disqualified. When the times are equal, the conflicting
					// player is the one disqualified.
					if (playerResult.Time > conflictingResult.Time)
					{
						playerResult.Disqualified = true;
						if (PhotonNetwork.IsMasterClient)
						{
							player.SetDisqualified(true);
						}
						Debug.Log($"ResultTracker/ResolveChampionshipConflicts: Disqualifying {player.NickName} because they have higher completion time than {conflictingPlayer.NickName}");
					}
					else
					{
						conflictingResult.Disqualified = true;
						if (PhotonNetwork.IsMasterClient)
						{
							conflictingPlayer.SetDisqualified(true);
						}
						Debug.Log($"ResultTracker/ResolveChampionshipConflicts: Disqualifying {conflictingPlayer.NickName} because they have higher completion time than {player.NickName}");
					}
					++decidedConflicts;
				}
			}
			if (decidedConflicts == 0)
			{
				Debug.LogError("Failed to resolve conflicts.");
			}
			else
			{
				Debug.LogError($"Successfully resolved {decidedConflicts} conflict(s).");
			}
		}
		catch (Exception e)
		{
			Debug.LogError($"ResultTracker/ResolveChampionshipConflicts: An exception occured while hadling conflicts.");
			Debug.Log(e);
			Debug.LogError("Failed to resolve conflicts.");
		}
	}

	/// <summary>
	/// Both finalists map to place 0. Any other value is logged and also returns 0.
	/// </summary>
	public static int GetNextRoundPlaceFinal(int place)
	{
		// the winner will take the same place
		if (place == 0 || place == 1)
		{
			return 0;
		}

		Debug.LogError("ResultTracker/GetNextRoundPlaceFinal: Invalid place for player: " + place);
		return 0;
	}

	/// <summary>
	/// Places 0 and 3 share next-round place 0, and places 1 and 2 share place 1. Out-of-range
	/// input is logged and returns 0.
	/// </summary>
	public static int GetNextRoundPlaceSemiFinal(int place)
	{
		// winners will get the first two places, losers the last two
		if (place == 0 || place == 3)
		{
			return 0;
		}
		else if (place == 1 || place == 2)
		{
			return 1;
		}

		Debug.LogError("ResultTracker/GetNextRoundPlaceSemiFinal: Invalid place for player: " + place);
		return 0;
	}

	/// <summary>
	/// Paired places always add up to 7. Example: place 5 is paired with place 2 and maps to
	/// next-round place 2.
	/// </summary>
	public static int GetNextRoundPlaceQuaterFinal(int place)
	{
		/*
		 * First round -> Rounds of 8 - Four games 
		 * Place 0-7
		 * 
		 * Second round:
		 * 1st vs. 8th
		 * 2nd vs. 7th
		 * 3rd vs. 6th
		 * 4th vs. 5th
		 */
		if (place == 0 || place == 7)
		{
			return 0;
		}
		else if (place == 3 || place == 4)
		{
			return 3;
		}
		else if (place == 1 || place == 6)
		{
			return 1;
		}
		else if (place == 2 || place == 5)
		{
			return 2;
		}

		Debug.LogError("ResultTracker/GetNextRoundPlaceQuaterFinal: Invalid place for player: " + place);
		return 0;
	}
	
	public void SetLocalPlayerPointsToZero()
	{
		// If Photon has no UserId, the nickname is used, so results registered under a nickname
		// still match.
		var userID = PhotonNetwork.LocalPlayer.UserId;
		if (string.IsNullOrEmpty(userID))
		{
			userID = PhotonNetwork.NickName;
		}

		foreach (var results in _playerResults)
		{
			// Find returns only the first match, so only one result per course is cleared.
			var localResult = results.Value.Find(r => r.UserID == userID);
			if (localResult != null)
			{
				localResult.Points = 0;
			}
		}
	}

	/// <summary>
	/// USED FOR MULTIPLAYER MODES ON FIRST PLAYING THE TRACK THE NEXT ROUND (THE BONUS TRACK NOT THE CHAMPIONSHIP ROUND)
	/// </summary>
	/// <param name="courseName"></param>
	public void SetPredictedChampionshipBotResults(string courseName)
	{
		List<PlayerResult> semiFinalResults;
		// If the semifinal key exists, the method returns after this block, whatever its result
		// count. The two final entries are written only when exactly two players were not
		// disqualified.
		if (GetResults().TryGetValue(courseName + 4, out semiFinalResults))
		{
			var availableForNextRound = semiFinalResults.FindAll(res => !res.Disqualified);
			if (availableForNextRound != null && availableForNextRound.Count == 2)
			{
				RegisterResult(courseName + 2, new PlayerResult(availableForNextRound[0].GetPlayerData(),
					0, 0, 0f, true, Course.ResultType.TIME,  GetNextRoundPlaceSemiFinal(availableForNextRound[0].Place), 0, PointTable.GetPoint(2)));
				RegisterResult(courseName + 2, new PlayerResult(availableForNextRound[1].GetPlayerData(),
					0, 0, 0f, false, Course.ResultType.TIME, GetNextRoundPlaceSemiFinal(availableForNextRound[1].Place), 0, PointTable.GetPoint(1)));
			}
			return;
		}

		List<PlayerResult> quarterFinalResults;
		// The quarterfinal key is read only when no semifinal key is present.
		if (GetResults().TryGetValue(courseName + 8, out quarterFinalResults))
		{
			var availableForNextRound = quarterFinalResults.FindAll(res => !res.Disqualified);

			// SORT RESULTS TO HAVE A CONSISTENT START
			availableForNextRound.Sort(delegate (PlayerResult emp1, PlayerResult emp2)
			{
				// Sorting by place in ascending order fixes which remaining player takes each
				// index, so the registrations below do not depend on the order of registration.
				return emp1.Place.CompareTo(emp2.Place);
			});

			// With four players left, semifinal entries are written for all four, and final
			// entries for indices 0 and 2. Each next-round place is derived from the player's
			// quarterfinal place. With three or two players left, only semifinal entries are
			// written; other counts write nothing.
			if (availableForNextRound != null && availableForNextRound.Count == 4)
			{
				RegisterResult(courseName + 4, new PlayerResult(availableForNextRound[0].GetPlayerData(),
					0, 0, 0f, false, Course.ResultType.TIME, GetNextRoundPlaceQuaterFinal(availableForNextRound[0].Place), 0, 0));
				RegisterResult(courseName + 4, new PlayerResult(availableForNextRound[1].GetPlayerData(),
					0, 0, 0f, true, Course.ResultType.TIME, GetNextRoundPlaceQuaterFinal(availableForNextRound[1].Place), 0, PointTable.GetPoint(3)));
				RegisterResult(courseName + 4, new PlayerResult(availableForNextRound[2].GetPlayerData(),
					0, 0, 0f, false, Course.ResultType.TIME, GetNextRoundPlaceQuaterFinal(availableForNextRound[2].Place), 0, 0));
				RegisterResult(courseName + 4, new PlayerResult(availableForNextRound[3].GetPlayerData(),
					0, 0, 0f, true, Course.ResultType.TIME, GetNextRoundPlaceQuaterFinal(availableForNextRound[3].Place), 0, PointTable.GetPoint(3)));

				RegisterResult(courseName + 2, new PlayerResult(availableForNextRound[0].GetPlayerData(),
					0, 0, 0f, true, Course.ResultType.TIME, GetNextRoundPlaceSemiFinal(GetNextRoundPlaceQuaterFinal(availableForNextRound[0].Place)), 0, PointTable.GetPoint(2)));
				RegisterResult(courseName + 2, new PlayerResult(availableForNextRound[2].GetPlayerData(),
					0, 0, 0f, false, Course.ResultType.TIME, GetNextRoundPlaceSemiFinal(GetNextRoundPlaceQuaterFinal(availableForNextRound[2].Place)), 0, PointTable.GetPoint(1)));
			}
			else if (availableForNextRound != null && availableForNextRound.Count == 3)
			{
				RegisterResult(courseName + 4, new PlayerResult(availableForNextRound[0].GetPlayerData(),
					0, 0, 0f, false, Course.ResultType.TIME, GetNextRoundPlaceQuaterFinal(availableForNextRound[0].Place), 0, PointTable.GetPoint(2)));
				RegisterResult(courseName + 4, new PlayerResult(availableForNextRound[1].GetPlayerData(),
					0, 0, 0f, true, Course.ResultType.TIME, GetNextRoundPlaceQuaterFinal(availableForNextRound[1].Place), 0, PointTable.GetPoint(3)));
				RegisterResult(courseName + 4, new PlayerResult(availableForNextRound[2].GetPlayerData(),
					0, 0, 0f, true, Course.ResultType.TIME, GetNextRoundPlaceQuaterFinal(availableForNextRound[2].Place), 0, PointTable.GetPoint(3)));
			}
			else if (availableForNextRound != null && availableForNextRound.Count == 2)
			{
				RegisterResult(courseName + 4, new PlayerResult(availableForNextRound[0].GetPlayerData(),
					0, 0, 0f, false, Course.ResultType.TIME, GetNextRoundPlaceQuaterFinal(availableForNextRound[0].Place), 0, PointTable.GetPoint(2)));
				RegisterResult(courseName + 4, new PlayerResult(availableForNextRound[1].GetPlayerData(),
					0, 0, 0f, true, Course.ResultType.TIME, GetNextRoundPlaceQuaterFinal(availableForNextRound[1].Place), 0, PointTable.GetPoint(3)));
			}
		}
	}

	public void SaveCurrentResultsAsCSV()
	{
		// No CSV is written when Unity gives no console log path. Otherwise Results.csv goes next
		// to the log and replaces any earlier file.
		string logFilePath = Application.consoleLogPath;
		if (string.IsNullOrEmpty(logFilePath)) {
			return;
		}
		string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(logFilePath), "Results.csv");
		var fileContent = new System.Text.StringBuilder();
		foreach (KeyValuePair<string, List<PlayerResult>> pair in _playerResults)
		{
			fileContent.Append(pair.Key).Append(" place").Append(",Rank,Name,Points,Is disqualified" + "\n");
			// This sorts the stored list in place, so the tracker keeps the place order after
			// saving.
			pair.Value.Sort(delegate (PlayerResult emp0, PlayerResult emp1)
			{
				return emp0.Place.CompareTo(emp1.Place);
			});

			foreach (var result in pair.Value)
			{
				// Disqualified players get TRUE in the last column; everyone else gets an empty
				// cell.
				fileContent.Append(result.Place).Append(",")
				.Append(result.Rank).Append(",")
				.Append(result.PlayerName).Append(",")
				.Append(result.Points).Append(",")
				.Append(result.Disqualified ? "TRUE" : "").Append("\n");
			}

		}
		System.IO.File.WriteAllText(path, fileContent.ToString());
		Debug.Log("ResultTracker/SaveCurrentResultsAsCSV: Results saved to: " + path);
	}

	public void PrintAllResults()
	{
		// Builds a single log message with one line per result. The order follows the dictionary's
		// keys and each list's current order.
		var message = new System.Text.StringBuilder();
		message.Append("ResultTracker/PrintResults:");
		foreach (KeyValuePair<string, List<PlayerResult>> pair in _playerResults)
		{
			foreach (var result in pair.Value)
			{
				message.Append("\n").Append(pair.Key).Append(": ").Append(result.Place).Append(". - ").Append(result.PlayerName).Append(" (").Append(result.Points).Append("p)");
			}
		}

		Debug.Log(message);
	}

	#endregion

	#region Private Class

	/// <summary>
	/// Per-UserID point total used by SetRanksAndPlaces to sort players and assign zero-based
	/// ranks.
	/// </summary>
	public class PlayerStatistic
	{
		public string UserID;
		public int Points;
		public int Rank;
		public int Place;

		public PlayerStatistic(string userID)
		{
			UserID = userID;
		}
	}

	#endregion
}
