/*
 * Settable implementation of IBaseCreateInfo carrying the transaction type, box name, save path
 * and doc flow id; OutputMessageHandler reads TransactionType, BoxName and SavePath from it
 * through the Info property of its create parameters.
 */
using EdoHandler.MessageHandler.Interface.Models;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Models
{
    public class BaseCreateInfo : IBaseCreateInfo
    {
        /// <inheritdoc />
        public TransactionType TransactionType { get; set; }

        /// <inheritdoc />
        public string BoxName { get; set; }

        /// <inheritdoc />
        public string SavePath { get; set; }

        /// <inheritdoc />
        public string DocFlowId { get; set; }
    }
}
