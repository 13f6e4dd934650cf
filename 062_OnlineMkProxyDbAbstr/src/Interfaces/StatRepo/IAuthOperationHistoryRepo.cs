/*
 * Extends the authorization history repository with one method that appends an operation's type,
 * success flag and API result code.
 */
using System.Threading.Tasks;
using OnlineMkProxy.Db.Abstr.Entries.Statistik;
using OnlineMkProxy.Db.Abstr.Interfaces.Base;

namespace OnlineMkProxy.Db.Abstr.Interfaces.StatRepo
{
    public interface IAuthOperationHistoryRepo : IRepositoryBase<AuthOperationHistory>
    {
        Task AppendHistoryOfAuthOperation(string authOperationType, bool status, int apiResultCode);
    }
}
