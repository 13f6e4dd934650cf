using System.Collections.Concurrent;
using Services.Shared.Interfaces;

namespace Services.Shared
{
    /// <summary>
    /// Значения по ключу в памяти процесса
    /// </summary>
    public class KeyValueCache : IKeyValueCache
    {
        private readonly ConcurrentDictionary<string, object> _values = new ConcurrentDictionary<string, object>();

        public T Get<T>(string key, T defaultValue) =>
            _values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

        public void Set<T>(string key, T value) => _values[key] = value;
    }
}
