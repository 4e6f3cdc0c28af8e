using UnityEngine;

/// <summary>
/// Declares an empty component with no fields or behaviour.
/// </summary>
public class CourseExportHelper : MonoBehaviour
{
}
