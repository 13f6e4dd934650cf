using System;

namespace Db.Interfaces.Entities.MainDb.Comments
{
    /// <summary>
    /// IdDocFlow holds the parent docflow's numeric Id. An Importance outside 0 to 3 is not
    /// rejected here.
    /// </summary>
    public class CommentBase
    {
        public long Id { get; set; }

        public string Comment { get; set; }

        public long IdDocFlow { get; set; }

        /// <summary>
        /// Дата создания комментария
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Важность комментария
        /// 0 - Low
        /// 1 - Medium
        /// 2 - High
        /// 3 - Critic
        /// </summary>
        public int Importance { get; set; }
    }
}
