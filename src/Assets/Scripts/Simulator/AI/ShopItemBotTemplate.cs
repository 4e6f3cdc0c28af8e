/*
 * Editor-created asset that describes a bot through shop item references for its look and boat
 * build. It also holds the two time curves that BotController samples. GetBoatData flattens the
 * item references into a BoatData made of each item's UniqueId plus the template's name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new Bot", menuName = "Simulator/AI/Bot template")]
public class ShopItemBotTemplate : ScriptableObject
{
    [Header("ID")]
    public string UniqueId;

    [Header("Visuals")]
    public string Name;
    public FlagShopItem Flag;
    public ColorShopItem Color;
    public GadgetShopItem Gadget;
    public HelmetShopItem Helmet;
    public SuitShopItem Suit;

    [Header("Build properties")]
    public HullShopItem Hull;
    public FairingShopItem HullFairing;
    public MaterialShopItem HullMaterial;
    public FoilShopItem Foil;
    public SolarPanelShopItem SolarPanel;
    public MotorShopItem Motor;
    public PropellerShopItem Propeller;
    public BatteryShopItem Battery;

    [Tooltip("X axis: Time in seconds.[0, inf]\nY axis: Motor power. [0, 1]")]
    public AnimationCurve _maouverabilityPowerCurve = AnimationCurve.Constant(0f, 1f, 1f);
    [Tooltip("X axis: Time in seconds.[0, inf]\nY axis: Side offset from the AI spline, multiplier of starting offset. [0, 1]")]
    public AnimationCurve _maouverabilityOffsetCurve = AnimationCurve.Constant(0f, 1f, 1f);

    /// <summary>
    /// The template's own UniqueId is not copied, and HullMaterial's id goes into Material.
    /// </summary>
    public BoatData GetBoatData()
    {
        return new BoatData
        {
            Name = Name,
            Flag = Flag.UniqueId,
            Hull = Hull.UniqueId,
            HullFairing = HullFairing.UniqueId,
            Material = HullMaterial.UniqueId,
            Foil = Foil.UniqueId,
            SolarPanel = SolarPanel.UniqueId,
            Motor = Motor.UniqueId,
            Propeller = Propeller.UniqueId,
            Battery = Battery.UniqueId,
            Gadget = Gadget.UniqueId,
            Helmet = Helmet.UniqueId,
            Suit = Suit.UniqueId,
            Color = Color.UniqueId,
        };
    }
}
