/*
 * Editor-created asset that holds a bot's name, flag, color and boat build as integer indices. It
 * also holds two curves that BotController samples over time, one for motor power and one for the
 * side-offset multiplier.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new Bot", menuName = "Simulator/AI/Bot template (legacy)")]
public class BotTemplate : ScriptableObject
{
    [Header("Visuals")]
    public string Name;
    public int FlagIndex;
    [Tooltip("0 - Yellow\n1 - Red\n2 - Green\n3 - Blue")]
    public int Color;

    [Header("Build properties")]
    public int Hull;
    public int HullFaring;
    public int HullMaterial;
    public int Foil;
    public int Motorization;
    public int Propeller;
    public int BatteryPack;

    /// <summary>
    /// Both curves default to a constant 1, meaning full power and the full starting offset.
    /// </summary>
    [Tooltip("X axis: Time in seconds.[0, inf]\nY axis: Motor power. [0, 1]")]
    public AnimationCurve _maouverabilityPowerCurve = AnimationCurve.Constant(0f, 1f, 1f);
    [Tooltip("X axis: Time in seconds.[0, inf]\nY axis: Side offset from the AI spline, multiplier of starting offset. [0, 1]")]
    public AnimationCurve _maouverabilityOffsetCurve = AnimationCurve.Constant(0f, 1f, 1f);
}
