using System.Threading.Tasks;

namespace Rpn.Interface.Support
{
    /// <summary>
    /// Интерфейс для работы с БД для операций, которые не требуют
    /// отправки запросов во внутренний API.
    /// </summary>
    public interface IDbOperation
    {
        /// <summary>
        /// Изменить статус прочтения документооборота.
        /// </summary>
        /// <param name="docFlowId"> Идентификатор документооборота. </param>
        /// <returns> Успешен ли процесс. </returns>
        Task<bool> ChangeReadStatus(long docFlowId);
    }
}
