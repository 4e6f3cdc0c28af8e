/*
 * Tests for how race results are summed, ranked and placed, and how a championship semi-final is
 * settled. The constructor builds one online room and gives a tracker a point table through its
 * private field. Each test registers PlayerResult entries under a course name and then reads back
 * sums, player places and ranks, or disqualification flags. The semi-final tests share a helper
 * that places four players, starts the championship race scene and registers one result for each
 * player.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ResultTrackerTests : FlowTest
{
    private readonly ResultTracker _tracker;

    public ResultTrackerTests()
    {
        // The room has the Championship course and players B, C and D. The tests also address
        // player A.
        OnlineRoom(new[] { "Championship" }, "B", "C", "D");
        PointTable table = ScriptableObject.CreateInstance<PointTable>();
        // The point table is injected because the tracker reads it from a serialized field. Points
        // in these tests are set explicitly on each result.
        table.points = new[] { 100, 50, 25, 10 };
        _tracker = NewObject<ResultTracker>("Results", ("_multiplayerPointTable", table));
    }

    [Fact]
    public void SumOfResultsAddsPointsAndTimesAndRanksByPoints()
    {
        _tracker.RegisterResult("Speed record", new PlayerResult(Player("A"), 10, 1, 30) { Points = 50 });
        _tracker.RegisterResult("Speed record", new PlayerResult(Player("B"), 12, 0, 40) { Points = 100 });
        _tracker.RegisterResult("Slalom", new PlayerResult(Player("A"), 20, 2, 50) { Points = 100 });
        _tracker.RegisterResult("Slalom", new PlayerResult(Player("B"), 22, 0, 20) { Points = 50 });
        _tracker.RegisterResult("Slalom", new PlayerResult(Player("C"), 30, 0, 10) { Points = 25 });

        // Sums are keyed by user ID and combine every course registered for a player.
        Dictionary<string, PlayerResult> sums = _tracker.GetSumResults();

        // A's points are 50 + 100 = 150, time 10 + 20 = 30 and penalty 1 + 2 = 3. The fourth
        // argument is kept as a maximum, max(30, 50) = 50, rather than summed.
        PlayerResult a = sums[Player("A").UserID];
        Assert.Equal(150, a.Points);
        Assert.Equal(30, a.Time);
        Assert.Equal(3, a.Penalty);
        Assert.Equal(50, a.MaxSpeed);
        Assert.Equal(1, a.Rank);
        // B also totals 150 points, so A and B share rank 1. C with 25 points gets rank 3 but
        // place 2, so places stay distinct and zero-based while ranks skip past the tie.
        Assert.Equal(1, sums[Player("B").UserID].Rank);
        Assert.Equal(40, sums[Player("B").UserID].MaxSpeed);
        Assert.Equal(3, sums[Player("C").UserID].Rank);
        Assert.Equal(2, sums[Player("C").UserID].Place);
    }

    [Fact]
    public void RanksAndPlacesAfterARaceFollowThePointsAndSkipSpectators()
    {
        // A spectator takes no part in the ranking and must get no "place" property at all.
        Player("D").SetToSpectator();
        _tracker.RegisterResult("Slalom", new PlayerResult(Player("A"), 20, 0, 0) { Points = 25 });
        _tracker.RegisterResult("Slalom", new PlayerResult(Player("B"), 22, 0, 0) { Points = 100 });
        _tracker.RegisterResult("Slalom", new PlayerResult(Player("C"), 30, 0, 0) { Points = 100 });

        _tracker.SetRanksAndPlaces();

        // Points 25, 100 and 100 give B place 0 and C place 1. The tie is broken in order of
        // registration.
        Assert.Equal(new[] { 2, 0, 1 }, new[] { Player("A").GetPlace(), Player("B").GetPlace(), Player("C").GetPlace() });
        // Player ranks here are zero-based, unlike the 1-based Rank in summed results. The tied B
        // and C both get 0, and A gets 2.
        Assert.Equal(new[] { 2, 0, 0 }, new[] { Player("A").GetRank(), Player("B").GetRank(), Player("C").GetRank() });
        Assert.Null(Player("D").CustomProperties["place"]);
    }

    // A semi-final of A, B, C, D at places 0 to 3 (pairs 0-3 and 1-2): A and C win, B loses, and D wins too if told so.
    private void SemiFinal(bool dWins)
    {
        string[] names = { "A", "B", "C", "D" };
        for (int i = 0; i < 4; i++)
        {
            // Places fix the pairing, so each player's index here is also their seat in a pair.
            Player(names[i]).SetPlace(i);
        }
        GameManager.DesiredPlayerCount = 4;
        GameManager.OverrideStartingPlayerCount(4);
        RaceScene("Championship");
        double[] times = { 10, 14, 11, 12 };
        for (int i = 0; i < 4; i++)
        {
            // && binds tighter than ||, so B is always disqualified, and D is disqualified unless
            // dWins is set.
            _tracker.RegisterResult("Championship4", new PlayerResult(Player(names[i]), times[i], 0, 0, i == 1 || i == 3 && !dWins) { Place = i });
        }
        _tracker.SetChampionshipResults();
    }

    [Fact]
    public void SemiFinalSendsWinnersToTheFinalAndLosersToSpectate()
    {
        // Winners A and C are expected to move to places 0 and 1. Losers become spectators and are
        // placed after them, B at 2 and D at 3.
        SemiFinal(false);

        Assert.Equal(0, Player("A").GetPlace());
        Assert.Equal(1, Player("C").GetPlace());
        Assert.True(Player("B").IsSpectator());
        Assert.True(Player("D").IsSpectator());
        Assert.Equal(new[] { 3, 2 }, new[] { Player("D").GetPlace(), Player("B").GetPlace() });
    }

    [Fact]
    public void TwoWinnersOfOnePairAreResolvedInFavourOfTheFasterOne()
    {
        SemiFinal(true);

        // With A and D both undisqualified in pair 0-3, A's time of 10 beats D's 12, so D is the
        // one marked disqualified.
        List<PlayerResult> results = _tracker.GetResults("Championship4");
        Assert.False(results.Find(r => r.PlayerName == "A").Disqualified);
        Assert.True(results.Find(r => r.PlayerName == "D").Disqualified);
    }
}
