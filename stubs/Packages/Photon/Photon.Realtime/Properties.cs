// Stand-in helper for Photon's property sets: copying a change set and merging it into a cache.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    internal static class Properties
    {
        internal static Hashtable Copy(Hashtable source)
        {
            Hashtable copy = new Hashtable();
            foreach (KeyValuePair<object, object> pair in (Dictionary<object, object>)source)
            {
                copy[pair.Key] = pair.Value;
            }

            return copy;
        }

        /// <summary>Sets each changed key; a null value removes it.</summary>
        internal static void Merge(Hashtable target, Hashtable changes)
        {
            foreach (KeyValuePair<object, object> pair in (Dictionary<object, object>)changes)
            {
                if (pair.Value == null)
                {
                    target.Remove(pair.Key);
                }
                else
                {
                    target[pair.Key] = pair.Value;
                }
            }
        }
    }
}
