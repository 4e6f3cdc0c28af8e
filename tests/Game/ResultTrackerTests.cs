using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ResultTrackerTests : FlowTest
{
    private readonly ResultTracker _tracker;

    public ResultTrackerTests()
    {
        OnlineRoom(new[] { "Championship" }, "B", "C", "D");
        PointTable table = ScriptableObject.CreateInstance<PointTable>();
        table.points = new[] { 100, 50, 25, 10 };
        _tracker = NewObject<ResultTracker>("Results", ("_multiplayerPointTable", table));
    }

    private PlayerResult Result(string name, double time, float maxSpeed = 0, bool disqualified = false)
    {
        return new PlayerResult(Player(name), time, 0, maxSpeed, disqualified);
    }

    [Fact]
    public void SumOfResultsAddsPointsAndTimesAndRanksByPoints()
    {
        _tracker.RegisterResult("Speed record", new PlayerResult(Player("A"), 10, 1, 30) { Points = 50 });
        _tracker.RegisterResult("Speed record", new PlayerResult(Player("B"), 12, 0, 40) { Points = 100 });
        _tracker.RegisterResult("Slalom", new PlayerResult(Player("A"), 20, 2, 50) { Points = 100 });
        _tracker.RegisterResult("Slalom", new PlayerResult(Player("B"), 22, 0, 20) { Points = 50 });
        _tracker.RegisterResult("Slalom", new PlayerResult(Player("C"), 30, 0, 10) { Points = 25 });

        Dictionary<string, PlayerResult> sums = _tracker.GetSumResults();

        PlayerResult a = sums[Player("A").UserID];
        Assert.Equal(150, a.Points);
        Assert.Equal(30, a.Time);
        Assert.Equal(3, a.Penalty);
        Assert.Equal(50, a.MaxSpeed);
        Assert.Equal(1, a.Rank);
        Assert.Equal(1, sums[Player("B").UserID].Rank);
        Assert.Equal(40, sums[Player("B").UserID].MaxSpeed);
        Assert.Equal(3, sums[Player("C").UserID].Rank);
        Assert.Equal(2, sums[Player("C").UserID].Place);
    }

    [Fact]
    public void RanksAndPlacesAfterARaceFollowThePointsAndSkipSpectators()
    {
        Player("D").SetToSpectator();
        _tracker.RegisterResult("Slalom", new PlayerResult(Player("A"), 20, 0, 0) { Points = 25 });
        _tracker.RegisterResult("Slalom", new PlayerResult(Player("B"), 22, 0, 0) { Points = 100 });
        _tracker.RegisterResult("Slalom", new PlayerResult(Player("C"), 30, 0, 0) { Points = 100 });

        _tracker.SetRanksAndPlaces();

        Assert.Equal(new[] { 2, 0, 1 }, new[] { Player("A").GetPlace(), Player("B").GetPlace(), Player("C").GetPlace() });
        Assert.Equal(new[] { 2, 0, 0 }, new[] { Player("A").GetRank(), Player("B").GetRank(), Player("C").GetRank() });
        Assert.Null(Player("D").CustomProperties["place"]);
    }

    [Fact]
    public void SemiFinalSendsWinnersToTheFinalAndLosersToSpectate()
    {
        string[] names = { "A", "B", "C", "D" };
        for (int i = 0; i < 4; i++)
        {
            Player(names[i]).SetPlace(i);
        }
        GameManager.DesiredPlayerCount = 4;
        GameManager.OverrideStartingPlayerCount(4);
        RaceScene("Championship");
        AddResult("A", 10, 0, false);
        AddResult("D", 12, 3, true);
        AddResult("B", 14, 1, true);
        AddResult("C", 11, 2, false);

        _tracker.SetChampionshipResults();

        Assert.Equal(0, Player("A").GetPlace());
        Assert.Equal(1, Player("C").GetPlace());
        Assert.True(Player("B").IsSpectator());
        Assert.True(Player("D").IsSpectator());
        Assert.Equal(new[] { 3, 2 }, new[] { Player("D").GetPlace(), Player("B").GetPlace() });
    }

    [Fact]
    public void TwoWinnersOfOnePairAreResolvedInFavourOfTheFasterOne()
    {
        string[] names = { "A", "B", "C", "D" };
        for (int i = 0; i < 4; i++)
        {
            Player(names[i]).SetPlace(i);
        }
        GameManager.DesiredPlayerCount = 4;
        GameManager.OverrideStartingPlayerCount(4);
        RaceScene("Championship");
        AddResult("A", 10, 0, false);
        AddResult("D", 12, 3, false);
        AddResult("B", 14, 1, true);
        AddResult("C", 11, 2, false);

        _tracker.SetChampionshipResults();

        List<PlayerResult> results = _tracker.GetResults("Championship4");
        Assert.False(results.Find(r => r.PlayerName == "A").Disqualified);
        Assert.True(results.Find(r => r.PlayerName == "D").Disqualified);
    }

    private void AddResult(string name, double time, int place, bool disqualified)
    {
        _tracker.RegisterResult("Championship4", new PlayerResult(Player(name), time, 0, 0, disqualified) { Place = place });
    }
}
