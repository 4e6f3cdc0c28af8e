/*
 * Sets an icon and a label once in Start from the current course type: speed record, slalom,
 * circuit or championship. With no course instance, both fields keep their authored content.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RaceTypeIndicator : MonoBehaviour
{
    [SerializeField]
    private Image _raceTypeImage;
    [SerializeField]
    private TMP_Text _raceTypeText;
    [SerializeField]
    private Sprite _speedRecordSprite;
    [SerializeField]
    private Sprite _slalomSprite;
    [SerializeField]
    private Sprite _circuitSprite;
    [SerializeField]
    private Sprite _championshipSprite;

    private void Start()
    {
        if (Course.Instance != null)
        {
            CourseType courseType = Course.Instance.GetCourseType();
            // Each known type pairs a serialized sprite with a fixed English label.
            switch (courseType)
            {
                case CourseType.Speed:
                    _raceTypeImage.sprite = _speedRecordSprite;
                    _raceTypeText.text = "Speed record";
                    break;
                case CourseType.Slalom:
                    _raceTypeImage.sprite = _slalomSprite;
                    _raceTypeText.text = "Slalom";
                    break;
                case CourseType.Circuit:
                    _raceTypeImage.sprite = _circuitSprite;
                    _raceTypeText.text = "Circuit";
                    break;
                case CourseType.Championship:
                    _raceTypeImage.sprite = _championshipSprite;
                    _raceTypeText.text = "Championship";
                    break;
                default:
                    // Any CourseType without a case here logs an error and leaves the icon and
                    // label blank.
                    Debug.LogError("Unknown course type: " + Course.Instance.GetCourseType().ToString());
                    _raceTypeImage.sprite = null;
                    _raceTypeText.text = string.Empty;
                    break;
            }
        }
    }
}
