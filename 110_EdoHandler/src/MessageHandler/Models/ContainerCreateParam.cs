/*
 * Input for building a first outgoing container: CreateReadyMessage logs the main document's
 * original file name, then merges AdditionalData into the main document dictionary, replacing any
 * entry with an equal key.
 */
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Models;

namespace EdoHandler.MessageHandler.Models
{
    public class ContainerCreateParam : IContainerCreateParam
    {
        /// <inheritdoc />
        public IBaseCreateInfo Info { get; set; }

        /// <inheritdoc />
        public IRegulationDocumentInfo MainDocumentInfo { get; set; }

        /// <inheritdoc />
        public IList<IRegulationDocumentInfo> AttachmentsInfo { get; set; }

        /// <inheritdoc />
        public IDictionary<string, string> AdditionalData { get; set; }
    }
}
