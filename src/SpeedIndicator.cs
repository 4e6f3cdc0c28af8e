/*
 * On each CustomUpdate, shows a boat's velocity as text in the chosen mode with the chosen number
 * of decimals. It does nothing until Initialize supplies the boat.
 */
using UnityEngine;
using TMPro;

public class SpeedIndicator : MonoBehaviour, ICustomUpdate
{
    [SerializeField]
    private Boat.SpeedOption displayMode = Boat.SpeedOption.Forward;
    [SerializeField]
    private int numberOfDecimals = 2;
    [SerializeField]
    private TMP_Text _numericalDisplay;

    private Boat _boat = null;

    public void CustomUpdate(float deltaTime)
    {
        if (_boat is null)
        {
            return;
        }

        _numericalDisplay.text = _boat.getVelocityString(displayMode, numberOfDecimals);
    }

    public void Initialize(Boat boat)
    {
        _boat = boat;
    }
}
