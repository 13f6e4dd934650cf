using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Services.Shared.Models;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Список документооборотов ящика по группе, с поиском, сортировкой и страницами
    /// </summary>
    public interface IDocFlowListCollector<TDocFlow, TDocFlowItem>
        where TDocFlow : DocFlowBase
        where TDocFlowItem : DocFlowItem
    {
        Task<DocFlows<TDocFlowItem>> FetchDocFlows(DocFlowFetchParams param);

        Task<TDocFlowItem> Convert(TDocFlow docFlow);
    }
}
