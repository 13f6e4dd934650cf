using Router.Rpn.Message.Response.Package;
using System.Threading.Tasks;

namespace Rpn.Interface.FetchData
{
    /// <summary>
    /// Интерфейс для получения базовой информации по документообороту.
    /// </summary>
    public interface IDocFlowBaseInfoCollector
    {
        /// <summary>
        /// Получить базовую информацию по документообороту.
        /// </summary>
        /// <param name="docFlowId"> Идентификатор документооборота. </param>
        /// <returns> Базовая информация по документообороту. </returns>
        Task<DocFlowShortInfo> LoadDocFlowShortInfo(long docFlowId);
    }
}
