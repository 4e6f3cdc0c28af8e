/*
 * Implements an on-screen joystick with the Input System's EnhancedTouch API. The first finger
 * that touches down inside the joystick rect owns it, its moves drag the knob within a circle, and
 * lifting it recentres the knob. Each change is reported through OnValueChanged as a vector inside
 * the unit circle, zero at rest. OnEnable switches touch support and the finger callbacks on, and
 * OnDisable switches them off.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.EnhancedTouch;
using Touch = UnityEngine.InputSystem.EnhancedTouch.Touch;

public class TouchJoystick : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private RectTransform _joystick, _knob;

    #endregion

    private Spectator _spectator;

    /// <summary>
    /// The finger that currently owns the joystick, or null when idle; other fingers are ignored.
    /// </summary>
    private Finger MovementFinger;
    private Vector2 MovementAmount;

    public UnityEvent<Vector2> OnValueChanged = new UnityEvent<Vector2>();

    public void Initialize(Spectator spectator)
    {
        _spectator = spectator;
    }

    private void OnEnable()
    {
        EnhancedTouchSupport.Enable();

        Touch.onFingerDown += HandleFingerDown;
        Touch.onFingerUp += HandleLoseFinger;
        Touch.onFingerMove += HandleFingerMove;
    }

    private void OnDisable()
    {
        Touch.onFingerDown -= HandleFingerDown;
        Touch.onFingerUp -= HandleLoseFinger;
        Touch.onFingerMove -= HandleFingerMove;

        EnhancedTouchSupport.Disable();
    }

    private void HandleFingerMove(Finger MovedFinger)
    {
        if (MovedFinger == MovementFinger)
        {
            Vector2 knobPosition;
            // The knob can travel half the joystick's width from the centre.
            float maxMovement = _joystick.rect.size.x / 2;
            Touch currentTouch = MovedFinger.currentTouch;
            Vector2 joystickTouchPosition = _joystick.InverseTransformPoint(currentTouch.screenPosition);

            // Positions outside the circle are pulled onto its edge. With width 200 the radius is
            // 100, so a touch at (150, 0) puts the knob at (100, 0) and reports (1, 0). A touch at
            // (50, 50) stays where it is and reports (0.5, 0.5).
            if (joystickTouchPosition.magnitude > maxMovement)
            {
                knobPosition = joystickTouchPosition.normalized * maxMovement;
            }
            else
            {
                knobPosition = joystickTouchPosition;
            }

            _knob.anchoredPosition = knobPosition;
            MovementAmount = knobPosition / maxMovement;

            OnValueChanged?.Invoke(MovementAmount);
        }
    }

    private void HandleLoseFinger(Finger LostFinger)
    {
        if (LostFinger == MovementFinger)
        {
            MovementFinger = null;
            _knob.anchoredPosition = Vector2.zero;
            MovementAmount = Vector2.zero;

            OnValueChanged?.Invoke(MovementAmount);
        }
    }

    private void HandleFingerDown(Finger TouchedFinger)
    {
        // Only one finger can own the joystick; a second touch is ignored while the first is held.
        if (MovementFinger == null)
        {
            Vector3 touchPosition = _joystick.InverseTransformPoint(TouchedFinger.screenPosition);
            // The test runs in the joystick's local space after converting the screen position, so
            // only touches on the joystick's own area take control.
            if (_joystick.rect.Contains(touchPosition))
            {
                MovementFinger = TouchedFinger;
                MovementAmount = Vector2.zero;
                _joystick.gameObject.SetActive(true);

                OnValueChanged?.Invoke(MovementAmount);
            }
        }
    }

    /// <summary>
    /// Keeps a position at least half the joystick size from the left, bottom and top screen edges;
    /// e.g. with a 200×200 joystick, (30, 500) becomes (100, 500). The right edge is not limited.
    /// </summary>
    private Vector2 ClampStartPosition(Vector2 StartPosition)
    {
        if (StartPosition.x < _joystick.rect.size.x / 2)
        {
            StartPosition.x = _joystick.rect.size.x / 2;
        }

        if (StartPosition.y < _joystick.rect.size.y / 2)
        {
            StartPosition.y = _joystick.rect.size.y / 2;
        }
        else if (StartPosition.y > Screen.height - _joystick.rect.size.y / 2)
        {
            StartPosition.y = Screen.height - _joystick.rect.size.y / 2;
        }

        return StartPosition;
    }
}
