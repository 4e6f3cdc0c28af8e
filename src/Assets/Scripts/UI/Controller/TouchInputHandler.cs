/*
 * Bridges on-screen controls to the game. In a race it forwards throttle, steering, supercharge
 * and guide-arrow calls to the boat's BoatInputHandler. As a spectator it forwards movement, look,
 * display toggles and warps to the Spectator. Which target exists depends on which Initialize
 * overload was called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchInputHandler : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private float _spectatorMoveSensitivity = 1.5f;
    [SerializeField]
    private Vector2 _spectatorLookSensitivity = new Vector2(2.0f, 1.5f);
    [SerializeField]
    private Button[] _warpButtons;

    #endregion

    private BoatInputHandler _input;
    private Supercharger _superchanger;
    private Spectator _spectator;

    public void Initialize(Boat boat)
    {
        _input = boat.InputHandler;
        _superchanger = boat.GetComponent<Supercharger>();
    }

    public void Initialize(Spectator spectator)
    {
        _spectator = spectator;

        // Buttons beyond warpsCount stay visible but disabled, and all of them hide when it is
        // zero; e.g. 2 warps with 4 buttons leaves buttons 0 and 1 usable.
        int warpsCount = _spectator.GetMaxWarpValue();
        Debug.Log($"Spectator warping enabled for {warpsCount} courses");
        for (int i = 0; i < _warpButtons.Length; i++)
        {
            _warpButtons[i].interactable = i < warpsCount;
            _warpButtons[i].gameObject.SetActive(warpsCount > 0);
        }
    }

    public void OnMotorPowerChanged(float value)
    {
        _input?.OnMotorPowerChanged(value);
    }

    public void OnMotorAngleChanged(float value)
    {
        // Negated before forwarding, so the slider's direction matches the sign the boat handler
        // uses for steering.
        _input?.OnMotorAngleChanged(-value);
    }

    public bool OnSuperchargerUsed()
    {
        // A boat without a Supercharger component reports no charge and zero duration instead of
        // failing.
        if (_superchanger == null)
        {
            return false;
        }

        return _input.OnSuperchargerUsed();
    }

    public void OnGuideArrowToggled()
    {
        _input.OnGuideArrow();
    }

    public float GetSuperchargerDuration()
    {
        if (_superchanger == null)
        {
            return 0;
        }

        return _superchanger.Duration;
    }

    public bool CanUseSupercharger()
    {
        if (_superchanger == null)
        {
            return false;
        }

        return _superchanger.CanBeUsed();
    }

    public void OnSpectatorMove(Vector2 delta)
    {
        _spectator.SetMovementDelat(delta * _spectatorMoveSensitivity);
    }

    public void OnSpectatorLook(Vector2 delta)
    {
        // The second argument tells the spectator whether look input is active on this call.
        _spectator.SetLookDelta(delta * _spectatorLookSensitivity, delta != Vector2.zero);
    }

    public void TogglePlayerDisplays()
    {
        _spectator.ToggleAllDisplays();
    }

    public void ToggleBattteryDisplays()
    {
        _spectator.ToggleBatteryDisplays();
    }

    public void Warp(int track)
    {
        _spectator.Warp(track);
    }
}
