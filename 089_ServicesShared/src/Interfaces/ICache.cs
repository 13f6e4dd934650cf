using System.Collections.Generic;
using Db.Interfaces.Entities.MainDb.DocFlows;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Кэш наборов значений по ключу для документооборотов отдела
    /// </summary>
    public interface ICache<TDocFlow> where TDocFlow : DocFlowBase
    {
        IDictionary<string, string> this[string key] { get; set; }

        void Add(string key, IDictionary<string, string> data);

        bool Remove(string key);

        bool ContainsKey(string key);
    }
}
