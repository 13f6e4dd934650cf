using System.IO;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Models.DocumentPraparer;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor
{
    /// <summary>
    /// Packs fund documents into the SOAP message and unpacks them from it.
    /// </summary>
    public interface IFssMessageProcessor
    {
        bool SupportPack(DocumentType documentType);

        bool SupportUnpack(DocumentType documentType);

        Stream PackToMessage(IDocumentWithContent document, Dictionary mainDicDoc);

        Task<FssMessage> UnpackFromMessage(IDocumentWithContent document);
    }
}
