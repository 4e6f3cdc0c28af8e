/*
 * Base asset for boat part data: selection weight, tier, price, an always-include flag, info card
 * details and a list of display values.
 */
using UnityEngine;

public abstract class BoatPropertiesSO : ScriptableObject
{
    public int ChoosingWeight = 1;
    public int Tier = 1;
    public int Price;
    public bool AlwaysInclude;
    public InfoCardDetails _infoCardDetails;
    public abstract NamedValue[] GetProperties();
}
