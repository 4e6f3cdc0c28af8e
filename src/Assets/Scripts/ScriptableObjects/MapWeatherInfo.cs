/// <summary>
/// The weather shown for a map.
/// </summary>
public enum MapWeatherInfo
{
    Sunny,
    Cloudy,
    Raining,
    Snowy,
    CloudLow,
    CloudMedium,
    CloudHigh
}
