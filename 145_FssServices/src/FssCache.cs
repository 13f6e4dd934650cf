/*
 * Keeps a process-wide map from string keys to string dictionaries, taking a lock on the inner
 * dictionary for every access.
 */
using System.Collections.Generic;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Services.Shared.Interfaces;

namespace Fss.Services
{
    public class FssCache : ICache<FssDocFlow>
    {
        private readonly Dictionary<string, IDictionary<string, string>> _data = new();

        public IDictionary<string, string> this[string key]
        {
            // The getter throws KeyNotFoundException for a missing key, so ContainsKey should be
            // checked first. The setter adds a new key or overwrites an existing one.
            get { lock (_data) { return _data[key]; } }
            set { lock (_data) { _data[key] = value; } }
        }

        /// <summary>
        /// Unlike the indexer setter, Add throws on a duplicate key.
        /// </summary>
        public void Add(string key, IDictionary<string, string> data) { lock (_data) { _data.Add(key, data); } }

        public bool Remove(string key) { lock (_data) { return _data.Remove(key); } }

        public bool ContainsKey(string key) { lock (_data) { return _data.ContainsKey(key); } }
    }
}
