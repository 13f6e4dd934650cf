using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Services.Shared.Models;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Группы документооборотов ящика
    /// </summary>
    public interface IGroupCollector<TDocFlow> where TDocFlow : DocFlowBase
    {
        Task<GroupList> CollectGroupList(string boxName);
    }
}
