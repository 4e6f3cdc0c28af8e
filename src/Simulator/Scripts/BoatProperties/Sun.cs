using UnityEngine;

/// <summary>
/// The sun of the scene: how much of their maximum solar power the boats' solar panels receive.
/// </summary>
public class Sun : MonoBehaviour
{
    [SerializeField]
    [Range(0f, 1f)]
    [Tooltip("The share of the maximum incoming solar power the boats receive")]
    private float _strength = 1f;

    public static Sun Instance { get; private set; }

    public float Strength => _strength;

    private void Awake()
    {
        Instance = this;
    }
}
