/*
 * Caches one check result, identified by key, file and combined hashes, with the check id, an
 * optional add date and a link to a version record.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace OnlineMkProxy.Db.Abstr.Entries
{
    public class OnlineMkResultCache
    {
        public string VersionInfo { get; set; }
        public string KeyHash { get; set; }
        public string FileHash { get; set; }
        public string CommonHash { get; set; }
        public string OnlineMkCheckResult { get; set; }
        public string IdOnlineCheck { get; set; }
        [DataType(DataType.DateTime)]
        public DateTime? DateOfAdd { get; set; }

        #region Navigation properties

        /// <summary>
        /// Navigation to the version record; the other side of this link is the ResultCaches
        /// collection on VersionHistory.
        /// </summary>
        public virtual VersionHistory VersionHistory { get; set; }

        #endregion
    }
}
