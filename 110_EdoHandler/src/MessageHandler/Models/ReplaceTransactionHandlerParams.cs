/*
 * Parameter object holding a message id, department type, transaction code, doc flow id, mid and
 * 64-bit transaction id, with no validation.
 */
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Models
{
    public class ReplaceTransactionHandlerParams
    {
        public string MessageId { get; set; }
        public DepartmentType DepartmentType { get; set; }
        public int TransactionCode { get; set; }
        public string DocFlowId { get; set; }
        public string Mid { get; set; }
        public long TransactionId { get; set; }
    }
}
