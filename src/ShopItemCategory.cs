/// <summary>
/// The kinds of shop items a boat is made of, in the order of BoatData's fields.
/// </summary>
public enum ShopItemCategory
{
    [ShopItemCategory("Hull")] Hull,
    [ShopItemCategory("Hull fairing")] HullFairing,
    [ShopItemCategory("Hull material")] Material,
    [ShopItemCategory("Foil")] Foil,
    [ShopItemCategory("Solar panel")] SolarPanel,
    [ShopItemCategory("Motor")] Motor,
    [ShopItemCategory("Propeller")] Propeller,
    [ShopItemCategory("Battery")] Battery,
    [ShopItemCategory("Flag")] Flag,
    [ShopItemCategory("Gadget")] Gadget,
    [ShopItemCategory("Suit")] Suit,
    [ShopItemCategory("Helmet")] Helmet,
    [ShopItemCategory("Color")] Color
}
