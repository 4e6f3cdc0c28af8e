/*
 * Shows one MapData in the lobby: its picture, its maximum player count and a weather icon.
 * SelectMap stores the map and redraws it, and GetSelected returns whatever was last stored, null
 * included.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class MapDisplay : MonoBehaviour
{
    [SerializeField] private TMP_Text _playerCountText;
    [SerializeField] private Image _mapImage;
    [SerializeField] private Image _weatherImage;
    [SerializeField] private Sprite _sunnySprite;
    [SerializeField] private Sprite _cloudySprite;
    private MapData _selectedMap;

    public void SelectMap(MapData map)
    {
        _selectedMap = map;
        DisplaySelected();
    }

    public MapData GetSelected()
    {
        return _selectedMap;
    }
    
    private void DisplaySelected()
    {
        // A null map keeps the previous picture and texts on screen, even though GetSelected now
        // returns null.
        if (_selectedMap == null)
        {
            return;
        }

        _mapImage.sprite = _selectedMap.MapSprite;
        _playerCountText.text = _selectedMap.MaxPlayerCount.ToString();

        MapWeatherInfo weather = _selectedMap.Weather;
        // Raining and Snowy share the cloudy icon. Any other weather value leaves the previous
        // icon in place.
        switch (weather)
        {
            case MapWeatherInfo.Sunny:
                _weatherImage.sprite = _sunnySprite;
                break;
            case MapWeatherInfo.Cloudy:
            case MapWeatherInfo.Raining:
            case MapWeatherInfo.Snowy:
                _weatherImage.sprite = _cloudySprite;
                break;
        }
    }
}
