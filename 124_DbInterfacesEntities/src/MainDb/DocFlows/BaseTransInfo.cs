/*
 * Non-generic transaction record with the same fields as TransInfoBase. Unlike TransInfoBase, its
 * Date is not nullable, and it has no DocFlow navigation and no ITransactionOrderable.
 */
using System;

namespace Db.Interfaces.Entities.MainDb.DocFlows
{
    public class BaseTransInfo
    {
        public long Id { get; set; }

        public long DocFlowId { get; set; }

        public string MessageId { get; set; }

        public string DocFlowCommonId { get; set; }

        public long? AnswerId { get; set; }

        public int TransCode { get; set; }

        public DateTime Date { get; set; }

        public string TransCommonInfo { get; set; }

        public string MessageInfo { get; set; }

        public string CommonVersionInfo { get; set; }
    }
}
