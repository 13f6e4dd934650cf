/*
 * Extends the check operation history repository with one method that adds a result from its
 * duration, operation type, result source and check id.
 */
using System;
using System.Threading.Tasks;
using OnlineMkProxy.Db.Abstr.Entries.Statistik;
using OnlineMkProxy.Db.Abstr.Interfaces.Base;

namespace OnlineMkProxy.Db.Abstr.Interfaces.StatRepo
{
    public interface IFcOperationHistoryRepo : IRepositoryBase<FcOperationResultHistory>
    {
        public Task AddNewFcOperationResult(TimeSpan timeOfFcOperation, string operationType, string validResultSrc, Guid idOfCheck);
    }
}
