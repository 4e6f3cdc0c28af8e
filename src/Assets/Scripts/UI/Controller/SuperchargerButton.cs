/*
 * Drives the on-screen supercharger button. Its look follows whether a charge is available, and
 * pressing it starts a charge and plays a countdown fill and pulse for the charge duration.
 * CustomUpdate syncs the button only while no charge is running; the _isInUse flag set during
 * UseChargeCO makes it stand aside.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SuperchargerButton : MonoBehaviour, ICustomUpdate
{
    [SerializeField]
    private TouchInputHandler _inputHandler;
    [SerializeField]
    private Button _button;
    [SerializeField]
    private Image _fillImage;
    [SerializeField]
    private Image _pulseImage;

    private bool _isInUse;
    private float _duration;
    private WaitForSeconds _delay;

    private IEnumerator Start()
    {
        _button.onClick.AddListener(OnSuperchargerUsed);

        if (Course.Instance.GetCourseType() == CourseType.Campaign)
        {
            gameObject.SetActive(false);
            yield break;
        }

        // The duration reads zero until TouchInputHandler has a boat with a supercharger, so this
        // waits for that before caching the delay.
        yield return new WaitUntil(() => _inputHandler.GetSuperchargerDuration() > 0);

        _duration = _inputHandler.GetSuperchargerDuration();
        _delay = new WaitForSeconds(_duration);
    }

    public void CustomUpdate(float deltaTime)
    {
        if (_isInUse)
        {
            return;
        }

        bool state = _inputHandler.CanUseSupercharger();
        _button.interactable = state;
        _fillImage.fillAmount = state ? 1 : 0;
        _pulseImage.gameObject.SetActive(state);
    }

    private void OnSuperchargerUsed()
    {
        if (!_inputHandler.OnSuperchargerUsed())
        {
            return;
        }

        StartCoroutine(UseChargeCO());
    }

    private IEnumerator UseChargeCO()
    {
        BeforeChargeUsed();

        yield return null;

        _ = LeanTween.value(gameObject, SetImageFill, 1f, 0f, _duration);
        // Each ping-pong loop is 0.25 s out and 0.25 s back, so floor(duration / 0.5) loops fill
        // the charge, e.g. 10 loops for a 5 s charge.
        _ = LeanTween
            .scale(_pulseImage.gameObject, Vector3.one * 1.5f, 0.25f)
            .setLoopPingPong(Mathf.FloorToInt(_duration / 0.5f));

        yield return _delay;

        AfterChargeUsed();
    }

    private void SetImageFill(float value)
    {
        _fillImage.fillAmount = value;
    }

    private void BeforeChargeUsed()
    {
        _button.interactable = false;
        _isInUse = true;
    }

    private void AfterChargeUsed()
    {
        _button.interactable = true;
        _fillImage.fillAmount = 1f;
        _isInUse = false;
    }
}
