using UnityEngine;

/// <summary>
/// A sausage buoy marking the edge of the arena.
/// </summary>
public class SausageBouye : MonoBehaviour
{
}
