/*
 * Describes one received container for input processing: its department, doc flow and transaction
 * types, file path and name, message id, receive date and box name, plus an optional string
 * dictionary of extra values. Every member is a settable auto-property with no default, so
 * AdditionalData starts out null until a caller assigns it.
 */
using System;
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Models;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Models
{
    public class InputContainerInfo : IInputContainerInfo
    {
        /// <inheritdoc />
        public DepartmentType DepartmentType { get; set; }

        /// <inheritdoc />
        public DocFlowType DocFlowType { get; set; }

        /// <inheritdoc />
        public TransactionType TransactionType { get; set; }

        /// <inheritdoc />
        public string Path { get; set; }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public string MessageId { get; set; }

        /// <inheritdoc />
        public DateTime DateReceived { get; set; }

        /// <inheritdoc />
        public string BoxName { get; set; }

        /// <inheritdoc />
        public IDictionary<string, string> AdditionalData { get; set; }
    }
}
