/*
 * Groups seven statistics repositories (API calls, authorization operations, common info,
 * exceptions, check operations, cache use and local login info) behind one object, with InitDb
 * taking the machine id.
 */
using System.Threading.Tasks;

namespace OnlineMkProxy.Db.Abstr.Interfaces.StatRepo
{
    public interface IStatistikCommonRepo
    {
        Task InitDb(string machineId);
        
        public IApiCollsHistoryRepo ApiCollsRepo { get; }
        
        public IAuthOperationHistoryRepo AuthOperationHistoryRepo { get; }
        
        public ICommonStatInfoRepo CommonStaInfoRepo { get; }
        public IExceptionsStatInfoRepo ExceptionHistoryRepo { get; }
        public IFcOperationHistoryRepo FcOperationHistory { get; }
        public ICacheSetHistoryRepo CacheSetHistory { get; }

        public IUserAuthInfoRepo AuthLocalInfo { get; }
    }
}
