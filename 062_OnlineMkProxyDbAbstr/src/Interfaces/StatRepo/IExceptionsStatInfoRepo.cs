/*
 * Extends the exception statistics repository with one method that adds an exception's name and
 * message together with its operation type.
 */
using System.Threading.Tasks;
using OnlineMkProxy.Db.Abstr.Entries.Statistik;
using OnlineMkProxy.Db.Abstr.Interfaces.Base;

namespace OnlineMkProxy.Db.Abstr.Interfaces.StatRepo
{
    public interface IExceptionsStatInfoRepo : IRepositoryBase<ExceptionsStatInfo>
    {
        Task AddNewExceptionInfo(string exceptionName, string exceptionMessage, string operationType);
    }
}
