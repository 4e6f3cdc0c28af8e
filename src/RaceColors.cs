/*
 * Holds a named palette of UI and race colours, as an asset created from the Simulator/Race colors
 * menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Race colors", menuName = "Simulator/Race colors")]
public class RaceColors : ScriptableObject
{
    public Color DarkTextColor;
    public Color LightTextColor;
    public Color ErrorTextColor;
    public Color RaceBlue1;
    public Color RaceBlue2;
    public Color RaceBlue3;
    public Color RaceBlue4;
    public Color RaceGrey;
    public Color RaceRed;
    public Color OpenSeaRed;
    public Color SolarBlue;
    public Color EnergyBlue;
}
