// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: a dictionary of properties whose indexer gives null
// for a missing key and whose enumeration yields DictionaryEntry, as Photon's does.
using System.Collections;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                TryGetValue(key, out object value);
                return value;
            }
            set { base[key] = value; }
        }

        public new IEnumerator<DictionaryEntry> GetEnumerator()
        {
            foreach (KeyValuePair<object, object> pair in (Dictionary<object, object>)this)
            {
                yield return new DictionaryEntry(pair.Key, pair.Value);
            }
        }
    }
}
