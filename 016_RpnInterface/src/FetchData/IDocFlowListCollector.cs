using Rpn.Interface.Models;
using Router.Rpn.Message.Response;
using System.Threading.Tasks;

namespace Rpn.Interface.FetchData
{
    /// <summary>
    /// Интерфейс для получения списка документооборотов.
    /// </summary>
    public interface IDocFlowListCollector
    {
        /// <summary>
        /// Получить список документооборотов.
        /// </summary>
        /// <param name="param"> Параметры запроса. </param>
        /// <returns> Список документооборотов. </returns>
        Task<RpnDocFlows> FetchDocFlows(DocFlowFetchParams param);
    }
}
