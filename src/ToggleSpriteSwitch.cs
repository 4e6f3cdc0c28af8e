/*
 * Swaps an image between on and off sprites. Start applies the serialized state, and SetState
 * stores and shows a new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSpriteSwitch : MonoBehaviour
{
    [SerializeField]
    private Image _targetImage;
    [SerializeField]
    private Sprite _onSprite;
    [SerializeField]
    private Sprite _offSprite;
    [SerializeField]
    private bool _isOn;

    // Start is called before the first frame update
    void Start()
    {
        SetState(_isOn);
    }

    public void SetState(bool state)
    {
        _isOn = state;
        if (_isOn)
        {
            _targetImage.sprite = _onSprite;
        }
        else
        {
            _targetImage.sprite = _offSprite;
        }
    }
}
