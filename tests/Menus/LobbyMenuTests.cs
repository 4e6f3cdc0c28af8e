/*
 * Tests that the lobby menu fills its texts, race type dropdown and map cards from the room's
 * custom properties, and swaps its host-only and client-only objects by who is master client. Each
 * test adds maps to CourseOptions, opens an online room with the properties, builds the menu with
 * every serialized field filled, and steps one frame before checking. Maps reach their cards by
 * CourseType, not by the order of names in the "Map" property.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyMenuTests : MenusTests
{
    /// <summary>
    /// Builds a MapData asset whose UniqueName is what the "Map" room property lists and whose Type
    /// decides which lobby card shows it.
    /// </summary>
    private static MapData Map(string name, CourseType type)
    {
        MapData map = ScriptableObject.CreateInstance<MapData>();
        map.UniqueName = name;
        map.Type = type;
        return map;
    }

    private static MapDisplay Card() => Build<MapDisplay>("_playerCountText", Text(), "_mapImage", Add<Image>(), "_weatherImage", Add<Image>());

    /// <summary>
    /// Builds the lobby from alternating field names and values; the dropdown's five options put
    /// "Energy boat challenge" at index 4 and "Slalom" at index 1, the two RaceType values these
    /// tests use.
    /// </summary>
    private static LobbyMenu NewLobbyMenu(CourseOptions options, GameObject hostOnly, GameObject clientOnly) => Build<LobbyMenu>(
        "_startGameButton", Add<Button>(), "_readyButton", Add<Button>(), "_notReadyButton", Add<Button>(),
        "_roomCodeText", Text(), "_maxPlayersText", Text(), "_maxSpectatorsText", Text(), "_buildTimeText", Text(),
        "_raceTypeDropdown", Dropdown("Speed record", "Slalom", "Manoeuvrability", "Championship", "Energy boat challenge"),
        "_speedRecordSelector", Card(), "_slalomSelector", Card(), "_manoeuvrabilitySelector", Card(), "_championshipSelector", Card(),
        "_hostOnly", new[] { hostOnly }, "_clientOnly", new[] { clientOnly }, "_courseOptions", options);

    [Fact]
    public void TheLobbyShowsThePrivateRoomsSettingsAndTheMapOfEachRaceOfTheChallenge()
    {
        MapData speed = Map("speed01", CourseType.Speed), slalom = Map("slalom01", CourseType.Slalom);
        MapData circuit = Map("circuit01", CourseType.Circuit), final = Map("final01", CourseType.Championship);
        CourseOptions options = ScriptableObject.CreateInstance<CourseOptions>();
        options.speedRecordData.Add(speed);
        options.slalomData.Add(slalom);
        options.circuitData.Add(circuit);
        options.championshipData.Add(final);
        // The room is created hidden, the private case; RaceType 4 is the full challenge, and the
        // map names are listed out of course order, final first.
        OnlineRoom(new Hashtable { { "RaceType", 4 }, { "MaxPlayers", 6 }, { "MaxSpectators", 3 }, { "BuildTime", 300 },
            { "Map", new[] { "final01", "speed01", "circuit01", "slalom01" } } }, visible: false);
        GameObject hostOnly = new GameObject("Host only"), clientOnly = new GameObject("Client only");

        LobbyMenu menu = NewLobbyMenu(options, hostOnly, clientOnly);
        Host.Step(1);

        // A private room shows its code, which is the name OnlineRoom gives every room.
        Assert.Equal("ROOM1", Get<TMP_Text>(menu, "_roomCodeText").text);
        Assert.Equal("6", Get<TMP_Text>(menu, "_maxPlayersText").text);
        Assert.Equal("3", Get<TMP_Text>(menu, "_maxSpectatorsText").text);
        Assert.Equal("300", Get<TMP_Text>(menu, "_buildTimeText").text);
        Assert.Equal(4, Get<TMP_Dropdown>(menu, "_raceTypeDropdown").value);
        Assert.Same(speed, Get<MapDisplay>(menu, "_speedRecordSelector").GetSelected());
        Assert.Same(slalom, Get<MapDisplay>(menu, "_slalomSelector").GetSelected());
        // The Circuit map goes on the manoeuvrability card.
        Assert.Same(circuit, Get<MapDisplay>(menu, "_manoeuvrabilitySelector").GetSelected());
        Assert.Same(final, Get<MapDisplay>(menu, "_championshipSelector").GetSelected());
        // The local player created the room, so it is master client and sees the host-only
        // objects.
        Assert.Equal((true, false), (hostOnly.activeSelf, clientOnly.activeSelf));

        Player other = Host.RemotePlayerJoins("Other");
        Host.MakeMasterClient(other);
        Host.Step(1);
        // After the other player is made master, UpdateHost is called directly, and the menu then
        // shows the client-only objects.
        menu.UpdateHost();
        Assert.Equal((false, true), (hostOnly.activeSelf, clientOnly.activeSelf));
    }

    [Fact]
    public void APublicSlalomLobbyHidesTheCodeAndShowsOnlyTheSlalomMap()
    {
        MapData slalom = Map("slalom01", CourseType.Slalom);
        CourseOptions options = ScriptableObject.CreateInstance<CourseOptions>();
        options.slalomData.Add(slalom);
        // A visible room with RaceType 1 and only the slalom map; the other CourseOptions lists
        // stay empty.
        OnlineRoom(new Hashtable { { "RaceType", 1 }, { "Map", new[] { "slalom01" } } });

        LobbyMenu menu = NewLobbyMenu(options, new GameObject(), new GameObject());
        Host.Step(1);

        // A public room hides its code text instead of showing it.
        Assert.False(Get<TMP_Text>(menu, "_roomCodeText").gameObject.activeSelf);
        Assert.Same(slalom, Get<MapDisplay>(menu, "_slalomSelector").GetSelected());
        Assert.False(Get<MapDisplay>(menu, "_speedRecordSelector").gameObject.activeSelf);
        Assert.False(Get<MapDisplay>(menu, "_championshipSelector").gameObject.activeSelf);
        Assert.False(Get<MapDisplay>(menu, "_manoeuvrabilitySelector").gameObject.activeSelf);
    }
}
