using Photon.Pun;
using UnityEngine;

/// <summary>
/// Initializes a boat based on the designated owner
/// </summary>
public class BoatOwnerProperties : MonoBehaviourPun
{
    public IPlayer Owner { get; private set; }

    /// <summary>
    /// Initializes the boat object with owner data from locally available data. Use this when you can be sure, that the local data contains the player's information, e.g. in the <see cref="Launcher.OnConnectedToMaster"/>
    /// </summary>
    /// <param name="owner">The owner of the boat</param>
    public void InitializeLocal(IPlayer owner)
    {
        Owner = owner;

        // Every IOwnerInitialized component on this object or its children receives the owner.
        // GetComponentsInChildren skips inactive objects by default.
        IOwnerInitialized[] children = GetComponentsInChildren<IOwnerInitialized>();

        foreach(IOwnerInitialized child in children)
        {
            child.OnOwnerInitialized(Owner);
        }
    }

    public void Initialize(string userID)
    {
        // Sent to all clients, including this one, so every copy of the boat resolves the same
        // owner.
        photonView.RPC("InitializeRPC", RpcTarget.All, userID);
    }

    [PunRPC]
    public void InitializeRPC(string userID)
    {
        IPlayer player = PlayerUtility.GetPlayer(userID);

        // An unknown ID leaves Owner unset on this client.
        if (player == null)
        {
            Debug.LogError($"{nameof(BoatOwnerProperties)}/{nameof(InitializeRPC)}: No player found with ID \"{userID}\". Skipping initialization.");
            return;
        }

        InitializeLocal(player);
    }
}
