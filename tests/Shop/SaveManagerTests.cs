/*
 * Exercises SaveManager through fresh instances. Each NewSaveManager call builds another one, so
 * reading a value from a second instance shows what was stored in PlayerPrefs under SavedGame. The
 * tests cover the default save, race results with medals and money, map unlocking, the boat list,
 * bought items and the nickname.
 */
using Photon.Pun;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class SaveManagerTests : GameTest
{
    private static SaveManager NewSaveManager()
    {
        GameObject go = new GameObject("Save manager");
        go.SetActive(false);
        SaveManager save = go.AddComponent<SaveManager>();
        save.SaveEvent = new UnityEvent();
        go.SetActive(true);
        return save;
    }

    [Fact]
    public void ANewGameStartsFromTheDefaultSaveWhichIsReadBackOnceSaved()
    {
        SaveManager first = NewSaveManager();
        int saves = 0;
        first.SaveEvent.AddListener(() => saves++);

        // The newest manager becomes SaveManager.Instance, and nothing is stored under SavedGame
        // until something is saved.
        Assert.Same(first, SaveManager.Instance);
        Assert.Equal("Lana", first.SelectedBoat.Name);
        Assert.Equal(new[] { "speed00", "slalom28", "circuit48", "championship22" }, first.Maps.ConvertAll(m => m.UniqueName));
        Assert.False(PlayerPrefs.HasKey("SavedGame"));

        // SaveMoney raises SaveEvent once. A second manager then reads back the 120, the default
        // boat and four maps, the fourth still unranked with a BestRank of -1.
        first.SaveMoney(120);

        Assert.Equal(1, saves);
        SaveManager second = NewSaveManager();
        Assert.Equal(120, second.Money);
        Assert.Equal("default_hull_lana", second.Boats[0].Hull);
        Assert.Equal("default_color_1", second.Boats[0].Color);
        Assert.Equal(4, second.Maps.Count);
        Assert.Equal(-1, second.Maps[3].BestRank);
    }

    [Fact]
    public void ARaceResultKeepsTheBestRecordsAndGivesMedalsByRank()
    {
        SaveManager save = NewSaveManager();

        // Of the three results, the lowest time (70), the highest speed (30) and the best rank (1)
        // are kept. The map holds 3 medals, and the money adds up to 100 + 50 + 10 = 160.
        save.SaveResult("slalom28", 80.5, 30f, 100, 2);
        save.SaveResult("slalom28", 90, 25f, 50, 1);
        save.SaveResult("slalom28", 70, 20f, 10, 4);

        SavedMapData map = save.Maps.Find(m => m.UniqueName == "slalom28");
        Assert.Equal(70, map.BestTime);
        Assert.Equal(30f, map.BestSpeed);
        Assert.Equal(1, map.BestRank);
        Assert.Equal(3, map.Medals);
        Assert.Equal(160, map.EarnedMoney);
        Assert.Equal(160, save.Money);
        Assert.Equal(3, save.GetMedalCount());
    }

    [Fact]
    public void AResultOnALockedMapIsRefused()
    {
        SaveManager save = NewSaveManager();

        // harbour99 is not among the default maps, so the result is logged as an error and neither
        // money nor a save is written.
        save.SaveResult("harbour99", 50, 10f, 100, 1);

        Assert.Contains("[Error] Map \"harbour99\" is not unlocked yet.", Host.LogLines);
        Assert.Equal(0, save.Money);
        Assert.False(PlayerPrefs.HasKey("SavedGame"));
    }

    [Fact]
    public void AMapUnlocksOnceEnoughMedalsAreWonAndEnablesItsRewardGroup()
    {
        SaveManager save = NewSaveManager();
        MapData map = ScriptableObject.CreateInstance<MapData>();
        map.UniqueName = "harbour99";
        map.Price = 2;
        map.RewardUnlockCategory = "foils";

        // With a price of 2 and no medals, the unlock fails. A rank 2 on speed00 brings the medal
        // count to 2, which is enough, and the map's RewardUnlockCategory is added to the unlocked
        // groups.
        Assert.False(save.TryUnlockMap(map));
        save.SaveResult("speed00", 30, 40f, 0, 2);
        Assert.True(save.TryUnlockMap(map));

        Assert.True(save.IsMapUnlocked("harbour99"));
        Assert.Equal(new[] { "foils" }, save.UnlockedGroups);
        Assert.Equal(2, save.GetMedalCount());
        // A new manager finds five maps, so the unlocked map was saved.
        Assert.Equal(5, NewSaveManager().Maps.Count);
    }

    [Fact]
    public void BoatsAreReplacedByNameAddedDeletedAndSelected()
    {
        SaveManager save = NewSaveManager();
        BoatData lana = new BoatData(save.SelectedBoat) { Foil = "foil_a" };
        BoatData other = new BoatData(save.SelectedBoat) { Name = "Boat 2" };

        // lana keeps the selected boat's name, so it replaces the first boat; other has a new
        // name, so it is appended.
        save.SaveBoat(lana);
        save.SaveBoat(other);
        Assert.Equal(2, save.Boats.Count);
        Assert.Equal("foil_a", save.Boats[0].Foil);

        save.SaveSelectedBoatIndex(1);
        Assert.Same(other, save.SelectedBoat);
        // Indices outside the list, here 2 and -1, set the selection back to 0.
        save.SaveSelectedBoatIndex(2);
        Assert.Equal(0, save.SelectedBoatIndex);
        save.SaveSelectedBoatIndex(-1);
        Assert.Equal(0, save.SelectedBoatIndex);

        save.RenameBoat(1, "Swift");
        // After the second boat is renamed and the first deleted, the renamed boat comes first in
        // the reloaded list.
        save.DeleteBoatAtIndex(0);
        Assert.Equal("Swift", NewSaveManager().Boats[0].Name);
    }

    [Fact]
    public void BuyingAnItemUnlocksItAndDefaultItemsAreAlwaysUnlocked()
    {
        SaveManager save = NewSaveManager();
        save.SaveMoney(100);

        // default_motor counts as unlocked without being bought, while motor_fast does not.
        Assert.True(save.IsItemUnlocked("default_motor"));
        Assert.False(save.IsItemUnlocked("motor_fast"));

        // Buying takes the price off the money, 100 - 80 = 20, and saves the id as the only
        // unlocked item.
        save.BuyItem("motor_fast", 80);

        Assert.True(save.IsItemUnlocked("motor_fast"));
        Assert.Equal(20, save.Money);
        Assert.Equal(new[] { "motor_fast" }, NewSaveManager().UnlockedItems);
    }

    [Fact]
    public void TheNicknameIsSavedAndGivenToPhoton()
    {
        SaveManager save = NewSaveManager();

        // SaveNickname hands the name to PhotonNetwork.NickName and stores it, so the next manager
        // reads it back.
        save.SaveNickname("Ada");

        Assert.Equal("Ada", PhotonNetwork.NickName);
        Assert.Equal("Ada", NewSaveManager().Nickname);
    }
}
