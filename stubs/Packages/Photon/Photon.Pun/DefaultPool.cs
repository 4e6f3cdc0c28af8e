// Stand-in for PUN's DefaultPool, the PrefabPool PhotonNetwork.Instantiate uses: prefabs by name, as a
// "Resources" folder would hold them (the host registers them), instantiated inactive for PUN to set up.
using System.Collections.Generic;
using UnityEngine;

namespace Photon.Pun
{
    internal static class DefaultPool
    {
        internal static readonly Dictionary<string, GameObject> ResourceCache = new Dictionary<string, GameObject>();

        static DefaultPool()
        {
            EngineLoop.Reset += ResourceCache.Clear;
        }

        /// <summary>An inactive instance of the prefab, or null (with an error) when there is no such prefab.</summary>
        internal static GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
        {
            if (!ResourceCache.TryGetValue(prefabId, out GameObject prefab))
            {
                Debug.LogError("DefaultPool failed to load \"" + prefabId + "\". Make sure it's in a \"Resources\" folder.");
                return null;
            }

            bool wasActive = prefab.activeSelf;
            if (wasActive)
            {
                prefab.SetActive(false);
            }

            GameObject instance = Object.Instantiate(prefab, position, rotation);
            if (wasActive)
            {
                prefab.SetActive(true);
            }

            return instance;
        }
    }
}
