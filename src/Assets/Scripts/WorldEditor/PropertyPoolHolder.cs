/*
 * Picks which PropertyPool answers each query by reading the integer room property "Pool" of the
 * current Photon room, then forwards the call to that pool. Outside a room, or when the property
 * is missing, pool 0 is used. SetPool writes a PoolType as that property.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Property pool holder", menuName = "Simulator/Boat property pool holder")]
public class PropertyPoolHolder : ScriptableObject
{
    [SerializeField]
    private PropertyPool[] _pools;

    /// <summary>
    /// Default is 0 and Random is 1; these numbers index _pools, so reordering either the enum or
    /// the array changes which pool is used.
    /// </summary>
    public enum PoolType
    {
        Default,
        Random,
    }

    private int GetSelectedPoolIndex()
    {
        if (!PhotonNetwork.InRoom)
        {
            return 0;
        }

        if (PhotonNetwork.CurrentRoom.CustomProperties.TryGetValue("Pool", out object poolIndex))
        {
            // The unboxing cast expects an int, as SetPool stores.
            return (int)poolIndex;
        }

        Debug.LogWarning("PropertyPoolHolder/GetSelectedPoolIndex: Can not get room property \"Pool\" using default (0)");
        return 0;
    }

    public static void SetPool(PoolType poolType)
    {
        Photon.Realtime.Room room = PhotonNetwork.CurrentRoom;
        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable
        {
            { "Pool", (int)poolType },
        };
        room.SetCustomProperties(props);
    }

    /// <summary>
    /// Every forwarder re-reads the room property, so a pool change between GetRandomIndices and
    /// GetAvailableProperties makes the indices refer to another pool.
    /// </summary>
    public int[][] GetRandomIndices()
    {
        return _pools[GetSelectedPoolIndex()].GetRandomIndices();
    }

    public Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]> GetAvailableProperties(int[][] indices)
    {
        return _pools[GetSelectedPoolIndex()].GetAvailableProperties(indices);
    }

    public Dictionary<BuildingManager.PartCategory, BoatPropertiesSO[]> GetDefaultProperties()
    {
        return _pools[GetSelectedPoolIndex()].GetDefaultProperties();
    }

    public int GetHighestTierOfCategory(BuildingManager.PartCategory category)
    {
        return _pools[GetSelectedPoolIndex()].GetHighestTierOfCategory(category);
    }
}
