/*
 * Returned by both OutputMessageHandler creation methods, carrying only the generated mail header.
 */
using EdoHandler.MessageHandler.Interface.Models;

namespace EdoHandler.MessageHandler.Models
{
    class OutputHandlerResult : IOutputHandlerResult
    {
        /// <inheritdoc />
        public string MailHeader { get; set; }
    }
}
