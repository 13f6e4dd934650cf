/*
 * Internal result of input handling: the doc flow id and transaction id, plus integer codes for
 * the transaction, the doc flow and the department type.
 */
using EdoHandler.MessageHandler.Interface.Models;

namespace EdoHandler.MessageHandler.Models
{
    class InputMessageHandlerResult : IInputMessageHandlerResult
    {
        /// <inheritdoc />
        public string DocFlowId { get; set; }

        /// <inheritdoc />
        public long TransactionId { get; set; }

        /// <inheritdoc />
        public int TransactionCode { get; set; }

        /// <inheritdoc />
        public int DocFlowCode { get; set; }

        /// <inheritdoc />
        public int DepartmentType { get; set; }
    }
}
