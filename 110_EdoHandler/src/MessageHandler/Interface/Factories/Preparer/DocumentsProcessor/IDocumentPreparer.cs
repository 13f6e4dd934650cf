using System.Collections.Generic;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.Regulations.Models.DirectionsInfo;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor
{
    /// <summary>
    /// Makes, signs, packs and encrypts the documents of an outgoing container.
    /// </summary>
    public interface IDocumentPreparer
    {
        IDocumentWithContent CreateDocument(IRegulationDocumentInfo docInfo);

        Task AddReadyDescDocIfNeed(IContainer container, Dictionary mainDocDict, DirectionInfo directionInfo);

        Task PackAndEncryptAsync(TransactionType transactionType, IList<IDocumentWithContent> documents, DirectionInfo directionInfo);

        Task PackDocumentsAsync(IList<IDocumentWithContent> documents);

        Task SignDocumentsAsync(IContainer container, DirectionInfo directionInfo, Dictionary mkDictionary);
    }
}
