using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A page indicator: one dot (a child made from the dot prefab) per value of the range,
/// with the dot of the current value highlighted.
/// </summary>
public class DottedSlider : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private Image _dotPrefab;
    [SerializeField]
    private Color _selectedColor = Color.white, _unselectedColor = new Color(1f, 1f, 1f, 0.5f);

    #endregion

    private List<Image> _dots = new List<Image>();
    private int _min;
    private int _value;

    public void SetRange(int min, int max)
    {
        _min = min;
        int count = Mathf.Max(0, max - min + 1);

        while (_dots.Count < count)
        {
            _dots.Add(Instantiate(_dotPrefab, transform));
        }

        while (_dots.Count > count)
        {
            Destroy(_dots[_dots.Count - 1].gameObject);
            _dots.RemoveAt(_dots.Count - 1);
        }

        DisplayValue();
    }

    public void SetValue(int value)
    {
        _value = value;
        DisplayValue();
    }

    private void DisplayValue()
    {
        for (int i = 0; i < _dots.Count; i++)
        {
            _dots[i].color = i == _value - _min ? _selectedColor : _unselectedColor;
        }
    }
}
