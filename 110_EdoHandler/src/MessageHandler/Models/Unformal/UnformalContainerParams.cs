/*
 * Settable parameter set for an unformal container: attachment descriptors, mail files whose
 * content is held as strings, an optional string dictionary of extra values, and the box name,
 * transaction type and save path.
 */
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Interface.Models.Unformal;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Models.Unformal
{
    public class UnformalContainerParams : IUnformalContainerParams
    {
        /// <inheritdoc />
        public IList<IRegulationDocumentInfo> AttachmentsInfo { get; set; }

        /// <inheritdoc />
        public IList<IMailFile> MailFiles { get; set; }

        /// <inheritdoc />
        public IDictionary<string, string> AdditionalData { get; set; }

        /// <inheritdoc />
        public string BoxName { get; set; }

        /// <inheritdoc />
        public TransactionType TransactionType { get; set; }

        /// <inheritdoc />
        public string SavePath { get; set; }
    }
}
