/*
 * Gives the boat a timed boost paid for from its Battery. UseCharge refuses while a boost runs or
 * ChargeCount is not positive, then asks the battery for _requiredPower; on success a coroutine
 * raises the Motor's extra force multiplier, pushes the Rigidbody and widens the camera field of
 * view by _fovDelta before easing it back. _isInUse is the guard against overlapping boosts.
 */
using System;
using System.Collections;
using Cinemachine;
using UnityEngine;

[RequireComponent(typeof(Boat))]
public class Supercharger : MonoBehaviour
{
    [SerializeField]
    private CinemachineVirtualCamera _virtualCamera;
    [SerializeField]
    private float _extraForce = 1.3f;
    [SerializeField]
    private float _duration = 4f;
    [SerializeField]
    private float _fovDelta = 10f;
    [SerializeField]
    private int _maxChargeCount = 3;
    [SerializeField]
    private int _requiredPower = 1000000;
    [SerializeField]
    private float _fadeInDuration = 0.5f;
    [SerializeField]
    private float _fadeOutDuration = 1.5f;
    [SerializeField]
    private Vector3 _initialBoostForce = Vector3.zero;
    [SerializeField]
    private float _minRemainingPowerAfterBoost = 0.05f;
    [SerializeField]
    private AudioClip _boostUsedSound;
    [SerializeField]
    private AudioClip _boostFailedSound;

    private bool _isInUse;
    private Boat _boat;
    private Motor _motor;
    private Battery _battery;
    private Rigidbody _rigidbody;
    private float originalFOV = 60f;
    private WaitForSeconds _delayBeforeFadeOut;
    private WaitForSeconds _delayAfterFadeOut;

    public int ChargeCount { get; private set; }
    public event Action<float> OnChargeUsedEvent;
    public event Action OnChargeAddedEvent;
    public float Duration => _duration;

    private void Awake()
    {
        _boat = GetComponent<Boat>();
        _battery = GetComponent<Battery>();
        _rigidbody = GetComponent<Rigidbody>();
        _motor = _boat.Motor;
        originalFOV = _virtualCamera.m_Lens.FieldOfView;
        ChargeCount = 1;
        // Both delays are built once here, so changing _duration or _fadeOutDuration later has no
        // effect; with 4 and 1.5 a full boost holds for 2.5 s and fades for 1.5 s.
        _delayBeforeFadeOut = new WaitForSeconds(_duration - _fadeOutDuration);
        _delayAfterFadeOut = new WaitForSeconds(_fadeOutDuration);
    }

    public bool UseCharge()
    {
        if (_isInUse || ChargeCount <= 0)
        {
            return false;
        }

        // The result is used as the fraction of the boost paid for: 0 aborts with the failure
        // sound, 1 gives the full hold, anything else shortens it.
        float usedCharge = _battery.TryDischargePower(_requiredPower, _minRemainingPowerAfterBoost, _requiredPower * 0.5f);

        if (usedCharge == 0)
        {
            AudioManager.PlaySoundEffect(_boostFailedSound);
            return false;
        }

        StartCoroutine(UseChargeCO(usedCharge));
        return true;
    }

    /// <summary>
    /// Adds _requiredPower to the battery only while ChargeCount is below _maxChargeCount.
    /// </summary>
    public void AddCharge()
    {
        if (_maxChargeCount > ChargeCount)
        {
            _battery.Charge(_requiredPower);
        }
    }

    /// <summary>
    /// True only when strictly more than _requiredPower remains.
    /// </summary>
    public bool CanBeUsed()
    {
        return (_battery.RemainingCapacity > _requiredPower);
    }

    private IEnumerator UseChargeCO(float chargePercentage)
    {
        BeforeChargeUsed();
        yield return null;

        // The forward push takes the sign of the local forward velocity, so a reversing boat is
        // pushed backwards and a still one forwards; the sideways part of _initialBoostForce is
        // unused.
        _rigidbody.AddRelativeForce(new Vector3(0, _initialBoostForce.y, Mathf.Sign(transform.InverseTransformDirection(_rigidbody.velocity).z) * _initialBoostForce.z));

        LeanTween.value(_virtualCamera.gameObject, SetCameraFieldOfView, originalFOV, originalFOV + _fovDelta, _fadeInDuration);
        // Hold time scales with the paid fraction: 4 s duration, 1.5 s fade and fraction 0.5 give
        // a 1.25 s hold; the fade-out always lasts _fadeOutDuration.
        if (chargePercentage == 1)
        {
            yield return _delayBeforeFadeOut;
        }
        else
        {
            yield return new WaitForSeconds((_duration - _fadeOutDuration) * chargePercentage);
        }

        LeanTween.value(_virtualCamera.gameObject, SetCameraFieldOfView, originalFOV + _fovDelta, originalFOV, _fadeOutDuration);
        yield return _delayAfterFadeOut;

        AfterChargeExpired();
    }

    private void SetCameraFieldOfView(float value)
    {
        _virtualCamera.m_Lens.FieldOfView = value;
    }

    private void BeforeChargeUsed()
    {
        _isInUse = true;
        _motor.SetExtraForce(_extraForce);
        AudioManager.PlaySoundEffect(_boostUsedSound);
    }

    private void AfterChargeExpired()
    {
        _isInUse = false;
        _motor.SetExtraForce(1f);
    }
}
