/*
 * Lets the player step through a list of courses with previous and next buttons. It shows the
 * selected course's map image, player limit, weather icon and a position indicator. Every change
 * goes through DisplaySelected, which refreshes the view and raises OnCourseSelected with the
 * current course. Initialize needs a non-empty list, since the display and GetSelected index into
 * it directly.
 */
using TMPro;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CourseScrollSelector : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private Button _previousButton, _nextButton;
    [SerializeField]
    private DottedSlider _indexerSlider;
    [SerializeField]
    private TMP_Text _playerCountText;
    [SerializeField]
    private Image _mapImage;
    [SerializeField]
    private Image _weatherImage;
    [SerializeField]
    private Sprite _sunnySprite, _cloudySprite;

    [SerializeField]
    private List<MapData> _courses = new List<MapData>();

    #endregion

    public UnityEvent<MapData> OnCourseSelected;

    private int _selectedIndex = 0;

    public void Initialize(List<MapData> maps)
    {
        _courses = maps;

        _previousButton.onClick.AddListener(SelectPrevious);
        _nextButton.onClick.AddListener(SelectNext);

        _selectedIndex = 0;
        DisplaySelected();
    }

    public void SelectCourse(MapData course)
    {
        int index = _courses.IndexOf(course);
        // A course not in the list leaves the selection unchanged but still refreshes the view and
        // re-raises the event.
        if (index > -1)
        {
            _selectedIndex = index;
        }

        DisplaySelected();
    }

    public void SelectPrevious()
    {
        _selectedIndex--;
        // Wraps around, so stepping back from the first course selects the last.
        if (_selectedIndex < 0)
        {
            _selectedIndex = _courses.Count - 1;
        }

        DisplaySelected();
    }

    public void SelectNext()
    {
        _selectedIndex++;
        if (_selectedIndex >= _courses.Count)
        {
            _selectedIndex = 0;
        }

        DisplaySelected();
    }

    public MapData GetSelected()
    {
        return _courses[_selectedIndex];
    }

    private void DisplaySelected()
    {
        // The indicator counts from 1, so index 0 of 5 courses shows as 1 of 5.
        _indexerSlider.SetRange(1, _courses.Count);
        _indexerSlider.SetValue(_selectedIndex + 1);

        _mapImage.sprite = _courses[_selectedIndex].MapSprite;
        _playerCountText.text = _courses[_selectedIndex].MaxPlayerCount.ToString();
        // Weather values not listed here leave the previous icon in place.
        switch (_courses[_selectedIndex].Weather)
        {
            case MapWeatherInfo.Sunny:
                _weatherImage.sprite = _sunnySprite;
                break;

            case MapWeatherInfo.CloudLow:
            case MapWeatherInfo.CloudMedium:
            case MapWeatherInfo.CloudHigh:
                _weatherImage.sprite = _cloudySprite;
                break;
        }
        OnCourseSelected?.Invoke(_courses[_selectedIndex]);
    }
}
