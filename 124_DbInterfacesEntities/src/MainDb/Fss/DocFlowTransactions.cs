/*
 * One transaction of a doc flow, identified by the string DocFlowId and MsgId. It holds
 * department, flow and transaction types, a status, metadata and Cid.
 */
namespace Db.Interfaces.Entities.MainDb.Fss
{
    public class DocFlowTransactions
    {
        public string DocFlowId { get; set; }

        public string DepType { get; set; }

        public string MsgId { get; set; }

        public int DocFlowType { get; set; }

        public int TransType { get; set; }

        public string MetaInfo { get; set; }

        public int TransStatus { get; set; }

        public int Cid { get; set; }
    }
}
