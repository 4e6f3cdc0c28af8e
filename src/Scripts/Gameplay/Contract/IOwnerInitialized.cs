/// <summary>
/// A part of a boat that is set up once the boat's owner is known.
/// </summary>
public interface IOwnerInitialized
{
    void OnOwnerInitialized(IPlayer owner);
}
