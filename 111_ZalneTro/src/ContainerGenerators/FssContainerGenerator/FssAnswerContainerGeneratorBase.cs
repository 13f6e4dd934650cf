/*
 * Answers an FSS download transaction by sending back the signed payload of the first incoming
 * document. CopyContainerData creates an answer document of the same type and finds the first
 * signature that is not PKCS7. It then copies that signature's content into a fresh temporary
 * stream. Any further documents and the additionalData argument are ignored, and subclasses only
 * choose the transaction type.
 */
using System.Linq;
using System.Threading.Tasks;
using Helper.Static.Common.Stream;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.ContainerGenerators.Internal;

namespace ZalneTro.ContainerGenerators.FssContainerGenerator
{
    /// <inheritdoc cref="IAnswerContainerGeneratorTransaction" />
    // ReSharper disable once ClassNeverInstantiated.Global
    internal abstract class FssAnswerContainerGeneratorBase :
        IAnswerContainerGeneratorTransaction
    {
        /// <summary>
        /// Фабрика создания документов.
        /// </summary>
        private readonly IDocumentFactory _documentFactory;

        /// <summary>
        /// Временный менеджер.
        /// </summary>
        private readonly ITempManager _tempManager;

        protected FssAnswerContainerGeneratorBase(
            IDocumentFactory documentFactory,
            ITempManager tempManager)
        {
            _documentFactory = documentFactory;
            _tempManager = tempManager;
        }

        public abstract TransactionType SupportTransactionType { get; }

        public async Task CopyContainerData(
            IContainer newContainer,
            IContainer oldContainer,
            string additionalData)
        {
            // First throws InvalidOperationException when the container is empty. The predicate
            // form below throws the same way when every signature is PKCS7.
            var oldDocument = oldContainer.Documents.First();
            var answerDocument = _documentFactory.CreateWithContent(oldDocument.DocumentType);
            var oldContent = oldDocument.DigitalSignatures.First(q => !q.IsPkcs7Sign).Content;
            // Called before the copy, because CopyToAsync starts from the stream's current
            // position.
            oldContent.SeekToBeginIfCan();

            answerDocument.Content = _tempManager.CreateStream();
            
            await oldContent.CopyToAsync(answerDocument.Content);
            answerDocument.ContentType = "unknown";
            newContainer.Documents.Add(answerDocument);
        }
    }
}
