using System;
using System.Threading;
using System.Threading.Tasks;

namespace PoA.Interface.Operations
{
    public interface IPoADocLoadFromImportLoader
    {
        /// <summary>
        /// Updates all documents; like UpdateById, it defaults to a token that can never be
        /// cancelled.
        /// </summary>
        Task UpdateDocFromOsForAll(CancellationToken cancellationToken = new());

        /// <summary>
        /// Обновить доверенность по номеру
        /// </summary>
        /// <param name="electronPoAId"></param>
        /// <param name="cancellationToken"></param>
        Task UpdateById(Guid electronPoAId, CancellationToken cancellationToken = new());
    }
}
