using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Services.Shared.Models;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Основная информация о документообороте
    /// </summary>
    public interface IDocFlowShortInfoCollector<TDocFlow> where TDocFlow : DocFlowBase
    {
        Task<DocFlowShortInfo> LoadDocFlowShortInfo(long docFlowId);
    }
}
