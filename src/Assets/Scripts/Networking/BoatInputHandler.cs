/*
 * Turns keyboard, gamepad or on-screen touch input into throttle and steering for the boat's
 * Motor, and handles the lock, supercharge, guide arrow, menu and look-back buttons. Update uses
 * the touch values when either is non-zero and otherwise reads the action map, storing the result
 * in _motorInput. FixedUpdate moves _motorPower and _motorAngle toward that input at limited rates
 * and pushes both to the Motor. Touch values arrive through OnMotorPowerChanged and
 * OnMotorAngleChanged and persist until they are set back to zero. Every handler checks
 * InputApplicable, so only the owning Photon client, or any client outside a room, acts.
 */
using Photon.Pun;
using System;
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

public class BoatInputHandler : MonoBehaviourPun
{
    public static event Action GuideArrowEvent, ShowMenuEvent;

    #region Inspector

    [SerializeField]
    private float _motorPowerSpeed = 1f;
    [SerializeField]
    private float _motorAngleSpeed = 1f;

    [SerializeField]
    private Supercharger _supercharger;
    [SerializeField]
    private CinemachineVirtualCamera _mainCamera, _backCamera;

    #endregion

    #region Variables

    public bool IsLocked
    {
        get
        {
            return _isLocked;
        }

        set
        {
            _isLocked = value;
        }
    }

    /// <summary>
    /// Both values are in 0..1, with 0.5 as neutral throttle and straight steering.
    /// </summary>
    private float _motorPower = 0.5f;
    private float _motorAngle = 0.5f;

    public bool IsPlayerControlled = true;
    public bool IsInputEnabled = false;

    private Boatinputactions _inputActions;

    private Boat _boat;
    private Motor _motor;

    private Vector2 _motorInput;
    /// <summary>
    /// Last values sent by on-screen controls, kept separately so that touch controls at rest (both
    /// zero) let keyboard or gamepad input through.
    /// </summary>
    private Vector2 _touchMotorInput;
    private bool _isLocked;

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _boat = GetComponent<Boat>();
        _motor = _boat.Motor;

        _motorInput = new Vector2(0, 0);

        _inputActions = new Boatinputactions();
    }

    private void Start()
    {
        if (IsPlayerControlled && InputApplicable())
        {
            _inputActions.Player.Enable();
        }
    }

    private void OnEnable()
    {
        _inputActions.Player.Lock.performed += OnLockPressed;
        _inputActions.Player.Escape.performed += OnShowMenu;
        _inputActions.Player.Supercharge.performed += OnSuperchargerUsed;
        // Subscribed to started and canceled rather than performed, so pressing shows the rear
        // camera and releasing restores the main one.
        _inputActions.Player.Lookback.started += OnLookBack;
        _inputActions.Player.Lookback.canceled += OnLookBack;
    }

    private void OnDisable()
    {
        _inputActions.Player.Lock.performed -= OnLockPressed;
        _inputActions.Player.Escape.performed -= OnShowMenu;
        _inputActions.Player.Supercharge.performed -= OnSuperchargerUsed;
        _inputActions.Player.Lookback.started -= OnLookBack;
        _inputActions.Player.Lookback.canceled -= OnLookBack;
    }

    private void Update()
    {
        if (!IsInputEnabled || !InputApplicable())
        {
            return;
        }

        // Touch wins while either axis is non-zero; the whole vector is copied, so a touch
        // throttle also overrides keyboard steering.
        if (_touchMotorInput != Vector2.zero)
        {
            _motorInput = _touchMotorInput;
        }
        else
        {
            var motorValue = _inputActions.Player.Motor.ReadValue<Vector2>();
            _motorInput.y = motorValue.y;

            var turnValue = _inputActions.Player.Turn.ReadValue<Vector2>();
            _motorInput.x = -turnValue.x;
        }
    }

    private void FixedUpdate()
    {
        if (IsInputEnabled)
        {
            // Locked mode treats the throttle like up/down buttons: only the sign of y matters,
            // and power keeps its level on release. For example, holding any forward push with
            // speed 1 adds 0.02 per 0.02 s tick.
            if (_isLocked)
            {
                float deltaPowerValue = Time.fixedDeltaTime * _motorPowerSpeed;
                float inputValue = _motorInput.y == 0 ? 0 : Mathf.Sign(_motorInput.y);
                _motorPower += inputValue * deltaPowerValue;
            }
            else
            {
                // Unlocked, the stick maps to a target level: y = 1 gives 1, y = 0 gives 0.5, and
                // y = -1 gives 0.
                float targetPower = _motorInput.y / 2f + 0.5f;
                SetMotorPower(targetPower);
            }
        }
        else
        {
            // With input disabled, power is steered back toward neutral at the normal rate.
            SetMotorPower(0.5f);
        }
        // Locked mode can push power past the range, so it is clamped here for every branch.
        _motorPower = Mathf.Clamp01(_motorPower);

        if (IsInputEnabled)
        {
            _motorAngle += _motorInput.x * Time.fixedDeltaTime * _motorAngleSpeed;
            _motorAngle = Mathf.Clamp01(_motorAngle);
        }

        // A released stick decays the angle toward 0.5 by 2% of its offset per 0.02 s tick. A held
        // x caps the angle at x/2 + 0.5 on its side.
        if (_motorInput.x == 0 || !IsInputEnabled)
        {
            _motorAngle -= (_motorAngle - 0.5f) * Time.fixedDeltaTime;
        }
        else if(_motorInput.x > 0)
        {
            _motorAngle = Mathf.Clamp(_motorAngle, 0f, _motorInput.x / 2f + 0.5f);
        }
        else
        {
            _motorAngle = Mathf.Clamp(_motorAngle, _motorInput.x / 2f + 0.5f, 1f);
        }

        _motor.SetThrottle(_motorPower);
        _motor.SetAngle(_motorAngle);
    }

    /// <summary>
    /// Moves power toward the target by at most fixedDeltaTime × speed per call and snaps to it
    /// when closer than one step, so it never overshoots. For example, from 0.5 to a target of 1
    /// with a 0.02 step takes 25 ticks, and from 0.99 it lands on 1 in one.
    /// </summary>
    private void SetMotorPower(float targetPower)
    {
        float deltaPowerValue = Time.fixedDeltaTime * _motorPowerSpeed;
        float diff = targetPower - _motorPower;
        float input = Mathf.Sign(diff);
        if (Mathf.Abs(diff) < deltaPowerValue)
        {
            _motorPower = targetPower;
        }
        else
        {
            _motorPower += input * deltaPowerValue;
        }
    }

    private void OnDestroy()
    {
        _inputActions.Player.Disable();
        // Only the local player's boat clears the static events, dropping every subscriber so menu
        // and arrow listeners do not outlive it.
        if (PlayerManager.LocalPlayerInstance == null || PlayerManager.LocalPlayerInstance.gameObject != gameObject)
        {
            return;
        }

        GuideArrowEvent = null;
        ShowMenuEvent = null;
    }

    #endregion

    #region Private

    private bool InputApplicable()
    {
        return photonView.IsMine || !PhotonNetwork.InRoom;
    }

    #endregion

    #region Public

    public void OnMotorPowerChanged(float value)
    {
        if (!InputApplicable())
        {
            return;
        }

        // Values from the touch UI are only stored here; Update copies them into _motorInput while
        // they are non-zero.
        _touchMotorInput.y = value;
    }

    public void OnMotorAngleChanged(float value)
    {
        if (!InputApplicable())
        {
            return;
        }

        _touchMotorInput.x = value;
    }

    public bool OnSuperchargerUsed()
    {
        if (!IsInputEnabled || !InputApplicable())
        {
            return false;
        }

        // Campaign courses never allow a supercharge, whatever the charge state.
        if (!IsSuperchargerEnabled())
        {
            return false;
        }

        return _supercharger.UseCharge();
    }

    public void OnGuideArrow()
    {
        if (!IsInputEnabled || !InputApplicable())
        {
            return;
        }

        GuideArrowEvent?.Invoke();
    }

    public void OnLockPressed(InputAction.CallbackContext context)
    {
        if (!IsInputEnabled || !InputApplicable())
        {
            return;
        }

        _isLocked = !_isLocked;
    }

    public void OnShowMenu(InputAction.CallbackContext context)
    {
        if (!InputApplicable())
        {
            return;
        }

        ShowMenuEvent?.Invoke();
    }

    public void OnLookBack(InputAction.CallbackContext context)
    {
        if (!IsInputEnabled || !InputApplicable())
        {
            return;
        }

        if (context.ReadValue<float>() > 0)
        {
            _mainCamera.gameObject.SetActive(false);
            _backCamera.gameObject.SetActive(true);
        }
        else
        {
            _mainCamera.gameObject.SetActive(true);
            _backCamera.gameObject.SetActive(false);
        }
    }

    #endregion

    #region 

    public void OnGuideArrow(InputAction.CallbackContext context)
    { // вызывают из эвента
        OnGuideArrow();
    }

    public void OnSuperchargerUsed(InputAction.CallbackContext context)
    { // вызывают из эвента
        OnSuperchargerUsed();
    }

    public bool IsSuperchargerEnabled()
    {
        return Course.Instance.GetCourseType() != CourseType.Campaign;
    }

    #endregion
}
