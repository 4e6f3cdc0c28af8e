using UnityEngine;

/// <summary>
/// The water surface of the scene, at the height of this object, with optional waves along the x axis.
/// Without a WaveManager in the scene the surface is flat at height 0.
/// </summary>
public class WaveManager : MonoBehaviour
{
    [SerializeField]
    private float _amplitude = 0f;
    [SerializeField]
    private float _length = 10f;
    [SerializeField]
    private float _speed = 1f;

    private static WaveManager _instance;

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Returns the height of the water surface at the given world position.
    /// </summary>
    public static float GetWaveHeight(Vector3 position)
    {
        if (_instance == null)
        {
            return 0f;
        }

        return _instance.transform.position.y + _instance._amplitude * Mathf.Sin(position.x / _instance._length + Time.time * _instance._speed);
    }
}
