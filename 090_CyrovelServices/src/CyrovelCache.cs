/*
 * Holds per-key string dictionaries for Cyrovel doc flows in one in-memory dictionary, locking
 * that dictionary around every read and write so concurrent callers do not interleave.
 */
using System.Collections.Generic;
using Services.Shared.Interfaces;

namespace Cyrovel.Services
{
    public class CyrovelCache : ICache<Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel.CyrovelDocFlow>
    {
        private readonly Dictionary<string, IDictionary<string, string>> _data =
            new Dictionary<string, IDictionary<string, string>>();

        public IDictionary<string, string> this[string key]
        {
            // A missing key throws KeyNotFoundException, so callers check ContainsKey first.
            get { lock (_data) return _data[key]; }
            // The setter adds a new key or replaces an existing one.
            set { lock (_data) _data[key] = value; }
        }

        public void Add(string key, IDictionary<string, string> data)
        {
            // Unlike the setter, Add throws ArgumentException on a duplicate key.
            lock (_data) _data.Add(key,data);
        }

        public bool Remove(string key)
        {
            lock (_data) return _data.Remove(key);
        }

        public bool ContainsKey(string key)
        {
            lock (_data) return _data.ContainsKey(key);
        }
    }
}
