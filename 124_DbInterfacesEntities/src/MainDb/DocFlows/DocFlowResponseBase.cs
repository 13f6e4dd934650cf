using System;

namespace Db.Interfaces.Entities.MainDb.DocFlows
{
    /// <summary>
    /// Response row. The notes name the source paths in the exchange document, and BoxName may come
    /// from either the inbox or the outbox id.
    /// </summary>
    public class DocFlowResponseBase
    {
        public long Id { get; set; }

        /// <summary>
        /// Nullable, so a response can be stored without a linked docflow row; DocFlowId still
        /// carries the string id.
        /// </summary>
        public long? IdDocFlow { get; set; }

        /// <summary>
        ///     -> foms/document/id
        /// </summary>
        public string DocFlowId { get; set; }

        /// <summary>
        ///     -> foms/document/doc_type
        /// </summary>
        public int? DocFlowType { get; set; }

        /// <summary>
        ///     -> foms/document/inbox_id;
        ///     foms/document/outbox_id
        /// </summary>
        public string BoxName { get; set; }


        /// <summary>
        ///     -> foms/document/sent/documentstate/documentstateid
        /// </summary>
        public DocFlowResponseState State { get; set; }

        /// <summary>
        ///     -> documentstatetext/statusdate
        /// </summary>
        public DateTime? ResponseDate { get; set; }

        /// <summary>
        ///     -> foms/document/receipt_date
        /// </summary>
        public DateTime? ExpireDate { get; set; }

        /// <summary>
        ///     unique docflow row guid
        /// </summary>
        public string UuidRecord { get; set; }
    }
}
