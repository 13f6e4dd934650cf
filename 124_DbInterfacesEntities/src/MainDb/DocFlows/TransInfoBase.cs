/*
 * Generic transaction record for a doc flow. It links by the long DocFlowId and a typed DocFlow
 * navigation, and it implements ITransactionOrderable.
 */
using System;
using Common.Interfaces;

namespace Db.Interfaces.Entities.MainDb.DocFlows
{
    public abstract class TransInfoBase<TDocFlow> : ITransactionOrderable where TDocFlow : DocFlowBase
    {
        public long Id { get; set; }

        public long DocFlowId { get; set; }

        public string MessageId { get; set; }

        public string DocFlowCommonId { get; set; }

        public long? AnswerId { get; set; }

        public int TransCode { get; set; }

        /// <summary>
        /// Nullable here, unlike BaseTransInfo.Date, so a transaction row can have no date.
        /// </summary>
        public DateTime? Date { get; set; }

        public string TransCommonInfo { get; set; }

        public string MessageInfo { get; set; }

        public string CommonVersionInfo { get; set; }

        public virtual TDocFlow DocFlow { get; set; }
    }
}
