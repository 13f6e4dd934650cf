using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Операции с документооборотом в БД
    /// </summary>
    public interface IDbOperation<TDocFlow> where TDocFlow : DocFlowBase
    {
        Task<bool> ChangeReadStatus(long docFlowId);
    }
}
