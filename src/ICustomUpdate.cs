/// <summary>
/// A HUD element that is updated by its owner instead of its own Update.
/// </summary>
public interface ICustomUpdate
{
    void CustomUpdate(float deltaTime);
}
