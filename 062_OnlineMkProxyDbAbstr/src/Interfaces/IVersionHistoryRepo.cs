/*
 * Extends the generic version history repository with deletion of old version checks, given the
 * new version string.
 */
using OnlineMkProxy.Db.Abstr.Entries;
using OnlineMkProxy.Db.Abstr.Interfaces.Base;

namespace OnlineMkProxy.Db.Abstr.Interfaces
{
    public interface IVersionHistoryRepo : IRepositoryBase<VersionHistory>
    {
        public void DeleteOldVersionCheck(string newVersionInfo);
    }
}
