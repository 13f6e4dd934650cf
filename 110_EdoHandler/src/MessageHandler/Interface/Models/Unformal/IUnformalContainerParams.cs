using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Models;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Models.Unformal
{
    /// <summary>
    /// Input of an unformal package: mail files, attachments, box and transaction.
    /// </summary>
    public interface IUnformalContainerParams
    {
        IList<IRegulationDocumentInfo> AttachmentsInfo { get; }

        IList<IMailFile> MailFiles { get; }

        IDictionary<string, string> AdditionalData { get; }

        string BoxName { get; }

        TransactionType TransactionType { get; }

        string SavePath { get; }
    }
}
