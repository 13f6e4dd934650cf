/*
 * Extends the common statistics repository with initialization from machine id, statistics
 * version, product name and product version.
 */
using System.Threading.Tasks;
using OnlineMkProxy.Db.Abstr.Entries.Statistik;
using OnlineMkProxy.Db.Abstr.Interfaces.Base;

namespace OnlineMkProxy.Db.Abstr.Interfaces.StatRepo
{
    public interface ICommonStatInfoRepo : IRepositoryBase<CommonStatInfo>
    {
        Task InitCommonStatInfo(string machineGuid, string version, string productName, string productVersion);
    }
}
