/*
 * Extends the API call statistics repository with one method that adds a record or appends to an
 * existing one.
 */
using System.Threading.Tasks;
using OnlineMkProxy.Db.Abstr.Entries.Statistik;
using OnlineMkProxy.Db.Abstr.Interfaces.Base;

namespace OnlineMkProxy.Db.Abstr.Interfaces.StatRepo
{
    public interface IApiCollsHistoryRepo : IRepositoryBase<ApiCallsStatus>
    {
        Task AddOrAppendHistoryOfCollInf(string apiType, string apiPathConst, int httpStatusCode, int apiResultCode);
    }
}
