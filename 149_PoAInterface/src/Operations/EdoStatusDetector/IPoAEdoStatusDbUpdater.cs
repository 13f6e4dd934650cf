using System;
using System.Threading;
using System.Threading.Tasks;

namespace PoA.Interface.Operations.EdoStatusDetector
{
    /// <summary>
    /// Описывает контракт обработчика статусов доверенностей
    /// </summary>
    public interface IPoAEdoStatusDbUpdater
    {
        /// <summary>
        /// Обновить статусы документов
        /// </summary>
        /// <param name="token"></param>
        Task UpdatePoAEdoStatus(CancellationToken token = default);

        /// <summary>
        /// Обновить статус по определенной доверенности
        /// </summary>
        /// <param name="poAId"></param>
        /// <param name="token"></param>
        Task UpdatePoAEdoStatus(Guid poAId, CancellationToken token = default);
    }
}
