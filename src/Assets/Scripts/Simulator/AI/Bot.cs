/*
 * Builds bot players from one of two template kinds. Each bot stores its settings as a custom
 * property table, the way a player's are kept, and keeps the template's manoeuvrability curves. A
 * BotTemplate gives the bot an id made from the index and one property per part category. A
 * ShopItemBotTemplate gives its own UniqueId and its whole boat serialized under a single key.
 */
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// A player driven by a BotController. Its name, boat and driving curves come from its template,
/// and its properties are kept locally like the copy PlayerWrapper keeps of a Photon player.
/// </summary>
public class Bot : PlayerWrapper
{
    private const string COLOR_KEY = "Color";

    public AnimationCurve MaouverabilityPowerCurve { get; private set; }
    public AnimationCurve MaouverabilityOffsetCurve { get; private set; }

    /// <summary>
    /// The second argument is "Bot" followed by the index, so index 2 gives "Bot2" and two bots
    /// built with the same index get the same value.
    /// </summary>
    public Bot(BotTemplate template, int index) : base(template.Name, "Bot" + index, false, new Hashtable
        {
            { MODE_STRING, PLAYER_STRING },
            { FLAG_STRING, template.FlagIndex },
            { COLOR_KEY, template.Color },
            { BuildingManager.PartCategory.Hull.ToString(), template.Hull },
            { BuildingManager.PartCategory.HullFaring.ToString(), template.HullFaring },
            { BuildingManager.PartCategory.HullMaterial.ToString(), template.HullMaterial },
            { BuildingManager.PartCategory.Foil.ToString(), template.Foil },
            { BuildingManager.PartCategory.Motorization.ToString(), template.Motorization },
            { BuildingManager.PartCategory.Propeller.ToString(), template.Propeller },
            { BuildingManager.PartCategory.BatteryPack.ToString(), template.BatteryPack }
        })
    {
        // The same curve objects are used by the bot and its template, so a change to one curve
        // shows in both.
        MaouverabilityPowerCurve = template._maouverabilityPowerCurve;
        MaouverabilityOffsetCurve = template._maouverabilityOffsetCurve;
    }

    public Bot(ShopItemBotTemplate template, int index) : base(template.Name, template.UniqueId, false, new Hashtable
        {
            { MODE_STRING, PLAYER_STRING },
            { BOAT_DATA_STRING, BoatData.Serialize(template.GetBoatData()) }
        })
    {
        MaouverabilityPowerCurve = template._maouverabilityPowerCurve;
        MaouverabilityOffsetCurve = template._maouverabilityOffsetCurve;
    }
}
