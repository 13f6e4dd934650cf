/*
 * Provides a thread-safe in-memory map from string keys to string dictionaries for RPN document
 * flows. Each access locks the private dictionary.
 */
using System.Collections.Generic;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Services.Shared.Interfaces;

namespace Rpn.Services
{
    public class RpnCache : ICache<RpnDocFlow>
    {
        /// <summary>
        /// A missing key makes the getter throw KeyNotFoundException, while the setter adds or
        /// overwrites it.
        /// </summary>
        public IDictionary<string, string> this[string key]
        {
            get { lock (_data) return _data[key]; }
            set { lock (_data) _data[key] = value; }
        }

        public void Add(string key, IDictionary<string, string> data)
        {
            // Unlike the indexer setter, Add throws ArgumentException when the key already exists.
            lock (_data) _data.Add(key, data);
        }

        public bool Remove(string key)
        {
            lock (_data) return _data.Remove(key);
        }

        public bool ContainsKey(string key)
        {
            lock (_data) return _data.ContainsKey(key);
        }

        /// <summary>
        /// This dictionary is the data and also the lock object, so every member serializes on the
        /// same instance.
        /// </summary>
        private readonly Dictionary<string, IDictionary<string, string>> _data = new Dictionary<string, IDictionary<string, string>>();
    }
}
