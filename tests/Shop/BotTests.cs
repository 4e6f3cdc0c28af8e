/*
 * Builds the pieces of a race by hand and checks bot behaviour. The pieces are bot templates made
 * of shop items, the bot manager beside PlayerUtility, a straight spline course and a bot boat.
 * The tests cover how the room's BotCount picks bots from the templates, how a launched bot sets
 * its steering and power, how it reacts while pressed against another boat, and that it is dropped
 * when its boat is destroyed. The builders other test classes reuse are internal. Launch and Input
 * wrap the steps that every driving test repeats.
 */
using System.Collections.Generic;
using Dreamteck.Splines;
using Photon.Pun;
using Photon.Realtime;
using StandIn;
using UnityEngine;
using Xunit;

public class BotTests : GameTest
{
    /// <summary>
    /// Gives the item only its id, which is all the tests read back from a bot's boat data.
    /// </summary>
    private static T Item<T>(string id) where T : ShopItem
    {
        T item = ScriptableObject.CreateInstance<T>();
        item.UniqueId = id;
        return item;
    }

    /// <summary>
    /// Builds a template with a fixed set of part ids and the given motor. Its manoeuvrability
    /// curve is a constant 0.8 over 0 to 1, so evaluating it anywhere, even at 3, gives 0.8, the
    /// power the driving tests expect.
    /// </summary>
    internal static ShopItemBotTemplate Template(string id, string name, string motor)
    {
        ShopItemBotTemplate t = ScriptableObject.CreateInstance<ShopItemBotTemplate>();
        t.UniqueId = id;
        t.Name = name;
        t.Flag = Item<FlagShopItem>("flag_nl");
        t.Color = Item<ColorShopItem>("color_red");
        t.Gadget = Item<GadgetShopItem>("no_gadget");
        t.Helmet = Item<HelmetShopItem>("helmet_1");
        t.Suit = Item<SuitShopItem>("suit_1");
        t.Hull = Item<HullShopItem>("hull_lana");
        t.HullFairing = Item<FairingShopItem>("fairing_1");
        t.HullMaterial = Item<MaterialShopItem>("carbon");
        t.Foil = Item<FoilShopItem>("no_foil");
        t.SolarPanel = Item<SolarPanelShopItem>("solar_1");
        t.Motor = Item<MotorShopItem>(motor);
        t.Propeller = Item<PropellerShopItem>("prop_1");
        t.Battery = Item<BatteryShopItem>("battery_1");
        t._maouverabilityPowerCurve = AnimationCurve.Constant(0f, 1f, 0.8f);
        return t;
    }

    // The object that holds PlayerUtility in the race scenes, with the bot manager and its templates beside it.
    internal static void NewBotManager(params ShopItemBotTemplate[] templates)
    {
        GameObject go = new GameObject("Player utility");
        // The object stays inactive while the template list is set, so code that runs on
        // activation finds the list already filled.
        go.SetActive(false);
        Set(go.AddComponent<ShopItemBotManager>(), "_botTemplates", new List<ShopItemBotTemplate>(templates));
        go.AddComponent<PlayerUtility>();
        go.SetActive(true);
    }

    // An offline game started with the given number of bots.
    private static void OfflineRoom(int botCount)
    {
        // Offline mode is switched on before CreateRoom, so the room, with its BotCount property,
        // is created locally.
        PhotonNetwork.OfflineMode = true;
        PhotonNetwork.CreateRoom(null, new RoomOptions { CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { ["BotCount"] = botCount } });
    }

    // An offline game started with one bot, Bolt, whose boat drives along the course.
    private static void OneBot()
    {
        OfflineRoom(1);
        NewBotManager(Template("bot_bolt", "Bolt", "motor_x"));
        NewCourse();
    }

    // A course along +z whose own start (spawning the players) is the race flow's part: only its spline is used here.
    internal static void NewCourse()
    {
        GameObject go = new GameObject("Course");
        SplineComputer spline = go.AddComponent<SplineComputer>();
        SplinePoint[] points = new SplinePoint[4];
        for (int i = 0; i < 4; i++)
        {
            // Four points 100 apart along z, from z = 0 to z = 300, so x = 0 is the line a bot's
            // side offset is measured from.
            points[i] = new SplinePoint { position = new Vector3(0, 0, i * 100) };
        }
        // The points are written into the spline's private field with Set, and the spline is then
        // handed to TestCourse the same way.
        Set(spline, "_points", points);
        Set(go.AddComponent<TestCourse>(), "_spline", spline);
        go.SetActive(false);
    }

    // The bot prefab: a boat with its battery, motor and input handler, driven by a BotController along a projector.
    internal static BotController NewBotBoat(Vector3 position, float yaw)
    {
        GameObject go = new GameObject("Bot");
        // The boat stays inactive until every reference is wired, so the components' start-up code
        // finds their fields set.
        go.SetActive(false);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        go.AddComponent<PhotonView>();
        // Gravity is off, so the body does not fall while frames are stepped.
        go.AddComponent<Rigidbody>().useGravity = false;
        BoatConfiguration config = go.AddComponent<BoatConfiguration>();
        config.NominalVoltage = 48;
        config.NominalCapacity = 1e6f;
        config.MaximumCurrent = 100;
        go.AddComponent<Battery>();
        go.AddComponent<BoatOwnerProperties>();
        GameObject motorObject = new GameObject("Motor");
        motorObject.transform.SetParent(go.transform);
        Motor motor = motorObject.AddComponent<Motor>();
        Set(motor, "_rigidbody", go.GetComponent<Rigidbody>());
        Set(motor, "_config", config);
        Boat boat = go.AddComponent<Boat>();
        Set(boat, "_motor", motor);
        Set(boat, "_config", config);
        boat.OnOutOfBatteryAndStopped = new UnityEngine.Events.UnityEvent<BoatOwnerProperties>();
        BoatInputHandler input = go.AddComponent<BoatInputHandler>();
        // Marked as not player controlled. The bot's steering and power are then read back from
        // the handler's _touchMotorInput by Input.
        input.IsPlayerControlled = false;
        BotController controller = go.AddComponent<BotController>();
        controller._splineProjector = go.AddComponent<SplineProjector>();
        controller._splineProjector.enabled = false;
        controller._inputHandler = input;
        go.SetActive(true);
        // The battery is initialized after activation, once the configuration values above are in
        // place.
        go.GetComponent<Battery>().Initialize();
        return controller;
    }

    // What InitializeRPC does once the bot's boat is spawned, then what GameManager does when the race starts.
    private static Bot Launch(BotController controller, Bot bot)
    {
        // The bot's user id goes to InitializeRPC first. After 70 frames, the controller the
        // manager returns for the bot is initialized with it, and two more frames let it write its
        // first input.
        controller.GetComponent<BoatOwnerProperties>().InitializeRPC(bot.UserID);
        Host.Step(70);
        PlayerUtility.BotManager.GetController(bot).Initialize(bot);
        Host.Step(2);
        return bot;
    }

    // The steering and power the bot last gave its boat, rounded to the thousandth.
    internal static Vector2 Input(BotController controller)
    {
        Vector2 input = Get<Vector2>(controller._inputHandler, "_touchMotorInput");
        // Rounding to three places lets the assertions compare exact vectors; for example, a power
        // of 0.79999 becomes 0.8.
        return new Vector2((float)System.Math.Round(input.x, 3), (float)System.Math.Round(input.y, 3));
    }

    [Fact]
    public void TheRoomsBotCountTakesTheFirstShopItemTemplatesAsBotsBesideThePlayers()
    {
        PhotonNetwork.NickName = "Me";
        // With BotCount 2 and three templates, the players are the local player and then the first
        // two templates; the third, Reef, is left out.
        OfflineRoom(2);
        NewBotManager(Template("bot_bolt", "Bolt", "motor_x"), Template("bot_wave", "Wave", "motor_y"), Template("bot_reef", "Reef", "motor_x"));

        Assert.Equal(new[] { "Me", "Bolt", "Wave" }, PlayerUtility.GetPlayers().ConvertAll(p => p.NickName));
        // A bot takes its template's id as UserID, counts as a player, and carries the template's
        // part ids and curve.
        Bot bolt = PlayerUtility.GetBots()[0];
        Assert.Equal("bot_bolt", bolt.UserID);
        Assert.True(bolt.IsPlayer());
        Assert.Equal("motor_x", bolt.GetBoatData().Motor);
        Assert.Equal("hull_lana", bolt.GetBoatData().Hull);
        Assert.Equal("flag_nl", bolt.GetBoatData().Flag);
        Assert.Equal(0.8f, bolt.MaouverabilityPowerCurve.Evaluate(3f));
    }

    [Fact]
    public void ABotKeepsItsStartingLaneAtThePowerOfItsCurve()
    {
        OneBot();
        // Placed at x = 6 facing +z, parallel to the course line.
        BotController controller = NewBotBoat(new Vector3(6, 0, 0), 0);

        Bot bot = Launch(controller, PlayerUtility.GetBots()[0]);

        Assert.Same(controller, PlayerUtility.BotManager.GetController(bot));
        // The bot does not steer, uses the curve's 0.8 power, and records a side offset of 6 from
        // the course line.
        Assert.Equal(new Vector2(0f, 0.8f), Input(controller));
        Assert.Equal(6f, controller._sideOffset, 2);
    }

    [Fact]
    public void ABotSteersFullyTowardsTheSplineAndSlowsDownInSharpTurnsAtSpeed()
    {
        OneBot();
        // The boat sits on the course line but is turned 45 degrees, so the bot steers fully (1)
        // at the curve's 0.8 power.
        BotController controller = NewBotBoat(Vector3.zero, 45);

        Launch(controller, PlayerUtility.GetBots()[0]);
        Assert.Equal(new Vector2(1f, 0.8f), Input(controller));

        // At a speed of 20 along its heading, the bot keeps steering fully but drops its power to
        // 0.1.
        controller.GetComponent<Rigidbody>().velocity = controller.transform.forward * 20f;
        Host.Step(2);
        Assert.Equal(new Vector2(1f, 0.1f), Input(controller));
    }

    [Fact]
    public void ABotStuckAgainstABoatOnItsSteeringSideSlowsUntilItIsFree()
    {
        OneBot();
        BotController controller = NewBotBoat(Vector3.zero, 45);
        // Sets the power the bot is expected to hold while it is stuck.
        controller._slowPower = 0.3f;
        Launch(controller, PlayerUtility.GetBots()[0]);
        GameObject other = new GameObject("Other boat");
        other.SetActive(false);
        // The other boat sits at x = -3, which this test treats as the side the bot steers
        // towards.
        other.transform.position = new Vector3(-3, 0, 0);
        other.AddComponent<Rigidbody>();
        other.AddComponent<Battery>();
        other.AddComponent<Boat>();
        other.SetActive(true);
        Collision hit = Host.NewCollision(other.AddComponent<BoxCollider>());

        Host.SendCollisionEnter(controller.gameObject, hit);
        // After 70 frames of continued contact, the bot still steers fully but holds _slowPower,
        // 0.3, instead of 0.8.
        for (int i = 0; i < 70; i++)
        {
            Host.SendCollisionStay(controller.gameObject, hit);
            Host.Step(1);
        }
        Assert.Equal(new Vector2(1f, 0.3f), Input(controller));

        // Once the contact ends, a single frame is enough for the power to return to 0.8.
        Host.SendCollisionExit(controller.gameObject, hit);
        Host.Step(1);
        Assert.Equal(new Vector2(1f, 0.8f), Input(controller));
    }

    [Fact]
    public void ABotIsForgottenWhenItsBoatIsDestroyed()
    {
        OneBot();
        BotController controller = NewBotBoat(Vector3.zero, 0);
        Bot bot = Launch(controller, PlayerUtility.GetBots()[0]);

        // One frame after the boat is destroyed, the manager no longer knows the bot, so
        // GetController throws KeyNotFoundException.
        Object.Destroy(controller.gameObject);
        Host.Step(1);

        Assert.Throws<KeyNotFoundException>(() => PlayerUtility.BotManager.GetController(bot));
    }
}
