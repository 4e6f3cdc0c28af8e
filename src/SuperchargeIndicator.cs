/*
 * Mirrors a boat's Supercharger charges as icons, one per slot. An icon is shown when a charge is
 * added, and it is animated and hidden when a charge is used. Initialize must run first, because
 * it subscribes to the events and hides every icon.
 */
using UnityEngine;

public class SuperchargeIndicator : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _icons;
    [SerializeField]
    private GameObject _animationEffect;

    private int _animationIndex = -1;

    private Supercharger _supercharger;

    public void Initialize(Boat boat)
    {
        _supercharger = boat.GetComponent<Supercharger>();
        _supercharger.OnChargeAddedEvent += OnChargeAdded;
        _supercharger.OnChargeUsedEvent += OnChargeUsed;

        for (int i = 0; i < _icons.Length; ++i)
        {
            _icons[i].SetActive(false);
        }
        _animationEffect.SetActive(false);
    }

    private void OnChargeAdded()
    {
        // With a ChargeCount of two, icon 1 is shown.
        int index = _supercharger.ChargeCount - 1;
        _icons[index].SetActive(true);
    }

    private void OnChargeUsed(float duration)
    {
        // Uses ChargeCount directly as the index, so a count of 2 at this point animates and hides
        // icon 2, the third slot.
        _animationIndex = _supercharger.ChargeCount;

        _animationEffect.SetActive(true);
        _animationEffect.transform.localPosition = _icons[_animationIndex].transform.localPosition;
        _icons[_animationIndex].SetActive(false);

        // The ping-pong loop count is the duration rounded to an integer; the effect hides when it
        // completes.
        LeanTween.scale(_animationEffect, Vector3.one * 1.5f, .5f).setEasePunch().setLoopPingPong(Mathf.RoundToInt(duration)).setOnComplete(() =>
        {
            _animationEffect.SetActive(false);
        });
    }

    public void OnChargeReceived()
    {

    }

    public Transform GetEffectTarget()
    {
        // Capped at index 2, the third icon.
        return _icons[Mathf.Min(_supercharger.ChargeCount, 2)].transform;
    }
}
