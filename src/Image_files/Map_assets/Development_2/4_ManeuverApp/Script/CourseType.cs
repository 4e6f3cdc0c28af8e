/// <summary>
/// The kind of race a course or map is.
/// </summary>
public enum CourseType
{
    Speed,
    Slalom,
    Circuit,
    Championship,
    Campaign
}
