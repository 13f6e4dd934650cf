using System.Collections.Generic;

namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// Input of an outgoing container: its main document, attachments and additional data.
    /// </summary>
    public interface IContainerCreateParam
    {
        IBaseCreateInfo Info { get; }

        IRegulationDocumentInfo MainDocumentInfo { get; }

        IList<IRegulationDocumentInfo> AttachmentsInfo { get; }

        IDictionary<string, string> AdditionalData { get; }
    }
}
