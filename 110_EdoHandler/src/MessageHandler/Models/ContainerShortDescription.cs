using EdoHandler.MessageHandler.Interface.Models;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Models
{
    /// <inheritdoc />
    public class ContainerShortDescription : IContainerShortDescription
    {
        /// <inheritdoc />
        public TransactionType TransactionType { get; set; }

        /// <inheritdoc />
        public string DocFlowId { get; set; }

        /// <inheritdoc />
        public long TransactionId { get; set; } = -1;

        /// <inheritdoc />
        public string ContainerFilename { get; set; }
    }
}
