/*
 * Runs a free-flying spectator camera. Input callbacks store move, look and mouse state.
 * FixedUpdate turns the move input into rigidbody force, or into an orbit offset around a followed
 * target. LateUpdate turns the look input into yaw on this object and pitch on the virtual camera.
 * Start creates one HUD info display per non-spectator player, keyed by user ID, and requests a
 * player sync. The sync-ready event binds each boat to its display, and Update sorts and places
 * those displays on screen. Warps move between courses through a helper on the course object.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using Photon.Pun;
using System.Collections.Generic;
using Photon.Realtime;

public class Spectator : MonoBehaviourPunCallbacks, IOnEventCallback
{
    [SerializeField]
    private CinemachineVirtualCamera _virtualCamera;
    [SerializeField]
    private LayerMask _layermask;
    [SerializeField]
    private PlayerInfoDisplay _displayPrefab;
    [SerializeField]
    private StickerCollection _logoOptions;
    [SerializeField]
    private StickerCollection _flagOptions;
    [SerializeField]
    private ShopInventory _inventory;

    [SerializeField]
    private float _moveSpeed = 10.0f;
    [SerializeField]
    private float _boostMultipier = 2.0f;
    /// <summary>
    /// Current speed used by Move: _moveSpeed, or _moveSpeed times the boost input once that
    /// product reaches 1.
    /// </summary>
    private float _moveSpeedActual;
    [SerializeField]
    private Vector2 _lookSpeed = Vector2.one;

    [SerializeField]
    private float _minFOV = 40.0f;
    [SerializeField]
    private float _maxFOV = 70.0f;

    [SerializeField]
    private Vector3 _displayOffset = Vector3.zero;
    [SerializeField]
    private bool _showAllPlayerDisplays = true;
    [SerializeField]
    private bool _showBatteryDisplays = true;

    /// <summary>
    /// Planar input, with x for strafe and y for forward. OnMoveCallback clamps its length to 1.
    /// </summary>
    private Vector2 _moveDelta;
    /// <summary>
    /// SmoothDamp velocity state for the follow offset. It must persist between physics steps.
    /// </summary>
    private Vector3 _moveVelocity;
    private Vector3 _lookVelocity;

    private Vector2 _lookDelta;
    /// <summary>
    /// Working pitch (x) and yaw (y) in degrees, refilled from the virtual camera on each Look.
    /// </summary>
    private Vector3 targetEuler;

    private Vector2 _mousePosition;

    private Camera _mainCamera;

    private bool _isLooking;
    /// <summary>
    /// Looking state set by the override callback or by SetLookDelta, kept separate from the
    /// button-driven flag.
    /// </summary>
    private bool _isLookingOverride;
    /// <summary>
    /// While true, move input shifts the transposer's follow offset instead of pushing the
    /// rigidbody.
    /// </summary>
    private bool _isFollowing;

    private CinemachineTransposer transposer;

    /// <summary>
    /// Bounds that Move pushes the spectator back into, one unit per physics step.
    /// </summary>
    private BoxCollider _waterCollider;

    private RectTransform _hudCanvas;
    /// <summary>
    /// A single display that starts hidden; this class only hides it and switches its battery
    /// display.
    /// </summary>
    private PlayerInfoDisplay _displayInstance;
    private List<PlayerInfoDisplay> _allDisplayInstances;
    /// <summary>
    /// Maps user IDs to displays so that OnEvent can attach each boat's transform to the right
    /// display.
    /// </summary>
    private Dictionary<string, PlayerInfoDisplay> _playerDisplays;

    private GameObject _target;

    private SpectatorWarpHelper _warpHelper;
    /// <summary>
    /// Index of the current course. Only a successful Warp changes it.
    /// </summary>
    private int _currentCourse = 0;
    private Rigidbody _rigidbody;

    /// <summary>
    /// Raised on escape. OnDestroy clears it because it is static and outlives this instance.
    /// </summary>
    public static event System.Action ShowMenuEvent;

    /// <summary>
    /// Requires a scene object named "Safety collider" with a BoxCollider, and a Transposer on the
    /// virtual camera, because later code reads both directly.
    /// </summary>
    private void Awake()
    {
        _mainCamera = Camera.main;
        _rigidbody = GetComponent<Rigidbody>();

        transposer = _virtualCamera.GetCinemachineComponent<CinemachineTransposer>();
        _waterCollider = GameObject.Find("Safety collider").GetComponent<BoxCollider>();

        _virtualCamera.gameObject.SetActive(true);

        _moveSpeedActual = _moveSpeed;
    }

    private void Start()
    {
        _hudCanvas = HUD.Instance.GetComponent<RectTransform>();
        _displayInstance = Instantiate(_displayPrefab);
        _displayInstance.transform.SetParent(_hudCanvas);
        _displayInstance.Hide();

        _allDisplayInstances = new List<PlayerInfoDisplay>();
        _playerDisplays = new Dictionary<string, PlayerInfoDisplay>();

        List<IPlayer> players = PlayerUtility.GetPlayers();
        foreach (IPlayer player in players)
        {
            if (!player.IsSpectator())
            {
                PlayerInfoDisplay info = Instantiate(_displayPrefab);
                info.transform.SetParent(_hudCanvas);

                // The flag index goes straight into the inventory's flag list, so it must be
                // within that list's range.
                int flagIndex = player.GetMultiplayerFlagIndex();
                Sprite sprite = _inventory.GetFlagItems()[flagIndex].Icon;

                int battery = player.GetBatteryPercentage();

                info.SetPlayer(player);
                info.Show(player.NickName, sprite, battery);
                // Starts visible only in all-displays mode; Update then shows or hides each
                // display per frame.
                info.gameObject.SetActive(_showAllPlayerDisplays);

                _allDisplayInstances.Add(info);
                // Dictionary.Add throws on a repeated key, so each non-spectator needs a distinct
                // user ID.
                _playerDisplays.Add(player.UserID, info);
            }
        }

        // Displays get their world Target in OnEvent once the sync-ready event answers this
        // request.
        PlayerSynchronizer.Instance.SendSyncRequestEvent();

        // Getting the warp helper
        GameObject track = Course.Instance.gameObject;
        // Without a warp helper, Warp does nothing and GetMaxWarpValue returns -1.
        if (track != null)
        {
            _warpHelper = track.GetComponent<SpectatorWarpHelper>();
        }

        // The HUD is initialized last, after all displays exist.
        HUD.Instance.Initialize(this);
    }

    private void Update()
    {
        if(_showAllPlayerDisplays)
        {
            // Orders displays with untargeted ones last and, among targeted ones, the farthest
            // first. For example, targets 10 and 4 units away sort as 10 then 4.
            _allDisplayInstances.Sort((emp1, emp2) =>
            {                
                if(emp1.Target == null)
                {
                    return emp2.Target == null ? 0 : 1;
                }

                if(emp2.Target == null)
                {
                    return -1;
                }

                return -Vector3.SqrMagnitude(emp1.Target.position - transform.position).CompareTo(Vector3.SqrMagnitude(emp2.Target.position - transform.position));
            });

            for (int i = 0; i < _allDisplayInstances.Count; ++i)
            {
                if(_allDisplayInstances[i].Target != null)
                {
                    Vector3 screenPos = _mainCamera.WorldToViewportPoint(_allDisplayInstances[i].Target.transform.position);
                    // A z above 0 means the target is in front of the camera. Targets behind it
                    // are hidden so they are not projected onto the screen.
                    if (screenPos.z > 0)
                    {
                        _allDisplayInstances[i].gameObject.SetActive(true);
                        // The offset is added in screen pixels, after projection.
                        _allDisplayInstances[i].transform.position = _mainCamera.WorldToScreenPoint(_allDisplayInstances[i].Target.transform.position) + _displayOffset;
                        // Sibling order follows the sort, so nearer displays draw later and appear
                        // on top of farther ones.
                        _allDisplayInstances[i].transform.SetSiblingIndex(i);

                        _allDisplayInstances[i].UpdateDataFromPlayer();
                    }
                    else
                    {
                        _allDisplayInstances[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    _allDisplayInstances[i].gameObject.SetActive(false);
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // Runs in the physics step because it adds rigidbody force.
        Move();
    }

    private void LateUpdate()
    {
        // Runs after every Update, so rotation uses the look input already received this frame.
        Look();
    }

    private void OnDestroy()
    {
        ShowMenuEvent = null;
    }
    #region Input

    public void OnMoveCallback(InputAction.CallbackContext context)
    {
        _moveDelta = context.ReadValue<Vector2>();
        // For example, (1,1) has a squared length of 2 and becomes about (0.71,0.71); shorter
        // input is kept as it is.
        if (_moveDelta.sqrMagnitude > 1)
        {
            _moveDelta = _moveDelta.normalized;
        }
    }

    public void OnLookCallback(InputAction.CallbackContext context)
    {
        _lookDelta = context.ReadValue<Vector2>();
    }

    public void OnMousePositionCallback(InputAction.CallbackContext context)
    {
        _mousePosition = context.ReadValue<Vector2>();
    }

    public void OnSelectCallback(InputAction.CallbackContext context)
    {
        // Acts only on press (value 1), not on release.
        if (context.ReadValue<float>() == 1)
        {
            // A hit on the layer mask aims the camera at that transform and keeps any follow. A
            // miss clears look, follow and follow mode.
            if (Physics.Raycast(_mainCamera.ScreenPointToRay(_mousePosition), out RaycastHit hit, float.PositiveInfinity, _layermask))
            {
                _virtualCamera.LookAt = hit.transform;
            }
            else
            {
                _virtualCamera.LookAt = null;
                _virtualCamera.Follow = null;
                _isFollowing = false;
            }
        }
    }

    public void OnLookButtonCallback(InputAction.CallbackContext context)
    {
        // True only while the value is exactly 1. Starting to look drops the look and follow
        // targets so manual rotation takes over.
        _isLooking = context.ReadValue<float>() == 1;

        if (_isLooking)
        {
            _virtualCamera.LookAt = null;
            _virtualCamera.Follow = null;
            _isFollowing = false;
        }
    }

    public void OnLookButtonOverrideCallback(InputAction.CallbackContext context)
    {
        // Any nonzero vector counts as looking.
        _isLookingOverride = context.ReadValue<Vector2>().sqrMagnitude > 0;

        if (_isLookingOverride)
        {
            _virtualCamera.LookAt = null;
            _virtualCamera.Follow = null;
            _isFollowing = false;
        }
    }

    public void OnFollowButtonCallback(InputAction.CallbackContext context)
    {
        // Needs a look target, because following reuses it.
        if (context.ReadValue<float>() == 1 && _virtualCamera.LookAt != null)
        {
            _virtualCamera.Follow = _virtualCamera.LookAt;
            // Converts the world-space gap into the target's local axes. For example, standing 5
            // units behind a target that faces +z gives (0,0,-5).
            transposer.m_FollowOffset = _virtualCamera.Follow.InverseTransformDirection(transform.position - _virtualCamera.Follow.position);
            _isFollowing = true;
        }
    }

    public void OnZoomCallback(InputAction.CallbackContext context)
    {
        float zoom = context.ReadValue<float>();
        float lens = _virtualCamera.m_Lens.FieldOfView;
        // Positive zoom narrows the view. For example, zoom 120 over a 0.02 s frame lowers 60 to
        // 57.6 before the clamp.
        lens -= zoom * Time.deltaTime;
        lens = Mathf.Clamp(lens, _minFOV, _maxFOV);
        _virtualCamera.m_Lens.FieldOfView = lens;
    }

    public void OnEscapeCallback(InputAction.CallbackContext context)
    {
        ShowMenuEvent?.Invoke();
    }

    public void OnToggleScoreboardCallback(InputAction.CallbackContext context)
    {
        // Checking for performed ignores the started and canceled phases, so one press toggles
        // once.
        if(context.performed && HUD.Instance != null)
        {
            HUD.Instance.Scoreboard.Toggle();
            Debug.Log("Scoreboard toggled");
        }
    }

    public void OnShowAllDisplaysCallback(InputAction.CallbackContext context)
    {
        ToggleAllDisplays();
    }

    public void OnShowBatteryCallback(InputAction.CallbackContext context)
    {
        ToggleBatteryDisplays();
    }

    public void OnWarp1Callback(InputAction.CallbackContext context)
    {
        Debug.Log("Warp 1 called");
        // Warp keys 1 to 4 map to course indices 0 to 3.
        Warp(0);
    }

    public void OnWarp2Callback(InputAction.CallbackContext context)
    {
        Debug.Log("Warp 2 called");
        Warp(1);
    }

    public void OnWarp3Callback(InputAction.CallbackContext context)
    {
        Debug.Log("Warp 3 called");
        Warp(2);
    }

    public void OnWarp4Callback(InputAction.CallbackContext context)
    {
        Debug.Log("Warp 4 called");
        Warp(3);
    }

    public void OnWarpPreviousCallback(InputAction.CallbackContext context)
    {
        Debug.Log("Warp previous called");

        if(_warpHelper != null)
        {
            int newCourse = _currentCourse - 1;
            int maxCourse = _warpHelper.GetCourseCount();

            // Wraps below zero to the last course; for example, from 0 with 4 courses it goes to
            // 3.
            if(0 > newCourse)
            {
                newCourse = maxCourse - 1;
            }

            Warp(newCourse);
        }
    }

    public void OnWarpNextCallback(InputAction.CallbackContext context)
    {
        Debug.Log("Warp next called");

        if (_warpHelper != null)
        {
            int newCourse = _currentCourse + 1;

            // Wraps past the last course to 0; for example, from 3 with 4 courses it goes to 0.
            if (_warpHelper.GetCourseCount() <= newCourse)
            {
                newCourse = 0;
            }

            Warp(newCourse);
        }
    }

    public void OnBoostCallback(InputAction.CallbackContext context)
    {
        float boost = context.ReadValue<float>() * _boostMultipier;
        // A product below 1 restores normal speed. With a multiplier of 2, an input of 0.4 gives
        // 0.8, so normal speed, while a full press gives 2 and doubles the speed.
        _moveSpeedActual = boost < 1 ? _moveSpeed : _moveSpeed * boost;
        Debug.Log("Move speed: " + _moveSpeedActual.ToString());
    }

    #endregion

    public void SetMovementDelat(Vector2 moveDelta)
    {
        // Sets movement without the length clamp that OnMoveCallback applies.
        _moveDelta = moveDelta;
    }

    public void SetLookDelta(Vector2 lookDelta, bool isLooking)
    {
        _lookDelta = lookDelta;
        // Drives looking through the override flag without clearing the look or follow targets,
        // unlike the override callback.
        _isLookingOverride = isLooking;
    }

    public void ToggleAllDisplays()
    {
        _showAllPlayerDisplays = !_showAllPlayerDisplays;
        for (int i = 0; i < _allDisplayInstances.Count; ++i)
        {
            // Update only re-enables displays while the flag is on, so turning it off keeps them
            // hidden.
            _allDisplayInstances[i].gameObject.SetActive(_showAllPlayerDisplays);
        }

        if(!_showAllPlayerDisplays)
        {
            _displayInstance.Hide();
        }
    }

    public void ToggleBatteryDisplays()
    {
        _showBatteryDisplays = !_showBatteryDisplays;
        for(int i = 0; i < _allDisplayInstances.Count; ++i)
        {
            _allDisplayInstances[i].SetBatteryDisplay(_showBatteryDisplays);
        }

        // The single display follows the same battery setting.
        _displayInstance.SetBatteryDisplay(_showBatteryDisplays);
    }

    private void Move()
    {
        Vector3 newPosition = Vector3.zero;
        // Outside the collider on x or z, the spectator moves one unit back toward it per step.
        // Only one axis is corrected per step, x before z, and y is not bounded.
        if (transform.position.x > _waterCollider.bounds.max.x)
        {
            newPosition = new Vector3(-1, 0, 0);
        }
        else if (transform.position.x < _waterCollider.bounds.min.x)
        {
            newPosition = new Vector3(1, 0, 0);
        }
        else if (transform.position.z > _waterCollider.bounds.max.z)
        {
            newPosition = new Vector3(0,0,-1);
        }
        else if (transform.position.z < _waterCollider.bounds.min.z)
        {
            newPosition = new Vector3(0, 0, 1);
        }

        if(newPosition != Vector3.zero)
        {
            transform.position += newPosition;
        }

        if(_isFollowing)
        {
            Transform followTransform = _virtualCamera.Follow;

            // Input along this object's right and forward is converted into the target's local
            // axes, matching the space the offset is stored in.
            Vector3 targetOffset = transposer.m_FollowOffset + followTransform.InverseTransformDirection(transform.right) * _moveDelta.x + followTransform.InverseTransformDirection(transform.forward) * _moveDelta.y;

            // Smooth time is one frame's delta, and the rate of change is capped by the current
            // move speed.
            transposer.m_FollowOffset = Vector3.SmoothDamp(transposer.m_FollowOffset, targetOffset, ref _moveVelocity, Time.deltaTime, _moveSpeedActual);
            // Keeps this object at the virtual camera's position while following.
            transform.position = _virtualCamera.transform.position;
        }
        else
        {
            // This object only carries yaw, so force stays horizontal whatever the camera's pitch.
            Vector3 force = (transform.right * _moveDelta.x + transform.forward * _moveDelta.y) * _moveSpeedActual;
            _rigidbody.AddForce(force);
        }
    }

    private void Look()
    {
        if(!_isLooking && !_isLookingOverride)
        {
            // When not looking, the body only copies the camera's yaw, for example while
            // Cinemachine aims at a look target.
            transform.eulerAngles = _virtualCamera.transform.eulerAngles.y * Vector3.up;
            return;
        }

        targetEuler.x = _virtualCamera.transform.eulerAngles.x;
        targetEuler.y = _virtualCamera.transform.eulerAngles.y;

        // Vertical input lowers pitch and horizontal input raises yaw, each scaled by its look
        // speed.
        targetEuler.x -= _lookDelta.y * _lookSpeed.x;
        targetEuler.y += _lookDelta.x * _lookSpeed.y;

        // Euler x runs from 0 to 360, so pitch is kept within 270 to 360 or 0 to 90. For example,
        // 200 becomes 270 and 120 becomes 90.
        if (targetEuler.x < 270 && targetEuler.x > 180)
        {
            targetEuler.x = 270;
        }
        if (targetEuler.x < 180 && targetEuler.x > 90)
        {
            targetEuler.x = 90;
        }

        transform.eulerAngles = targetEuler.y * Vector3.up;
        // Yaw goes onto this object, and pitch onto the camera's local angles.
        _virtualCamera.transform.localEulerAngles = targetEuler.x * Vector3.right;
    }

    public void Warp(int newCourse)
    {
        if(_warpHelper == null)
        {
            return;
        }

        // The helper decides whether the warp succeeds and where it lands. On failure, position
        // and course stay unchanged.
        if (_warpHelper.TryGetNewPosition(transform.position, _currentCourse, newCourse, out Vector3 newPosition))
        {
            _currentCourse = newCourse;
            transform.position = newPosition;
        }
    }

    public int GetMaxWarpValue()
    {
        if (_warpHelper == null)
        {
            // -1 signals that there is no warp helper; otherwise the course count is returned.
            return -1;
        }

        return _warpHelper.GetCourseCount();
    }

    public void OnEvent(ExitGames.Client.Photon.EventData photonEvent)
    {
        // Binds each Player-tagged boat's display to its child display target if it has one, or
        // else to the boat itself. Owners with no display are skipped.
        if (photonEvent.Code == EventHelper.SYNC_READY_CODE)
        {
            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            foreach (GameObject player in players)
            {
                BoatOwnerProperties boatUser = player.GetComponent<BoatOwnerProperties>();
                if (boatUser != null)
                {
                    if(_playerDisplays.ContainsKey(boatUser.Owner.UserID))
                    {
                        PlayerInfoDisplayTarget target = player.GetComponentInChildren<PlayerInfoDisplayTarget>();
                        Transform actualTarget = player.transform;
                        Transform secondaryTarget = target != null ? target.transform : null;
                        _playerDisplays[boatUser.Owner.UserID].Target = secondaryTarget == null ? actualTarget : secondaryTarget;
                    }                    
                }
            }
        }
    }
}
