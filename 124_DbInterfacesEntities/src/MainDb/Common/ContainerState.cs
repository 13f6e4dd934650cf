/*
 * Tracks one container file for a doc flow: its ContainerStatus, a transaction code and id, and
 * free-text Info.
 */
using Common.Interfaces.Models.ProgressContainer;

namespace Db.Interfaces.Entities.MainDb.Common
{
    public class ContainerState
    {
        public long Id { get; set; }

        /// <summary>
        /// A string id, unlike the long Id key of this row.
        /// </summary>
        public string DocFlowId { get; set; }

        public string ContainerFilename { get; set; }

        public ContainerStatus Status { get; set; }

        public int TransactionCode { get; set; }

        public string Info { get; set; }

        public long TransactionId { get; set; }
    }
}
