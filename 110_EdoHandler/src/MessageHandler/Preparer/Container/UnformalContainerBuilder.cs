/*
 * Builds an outgoing non-standard container and saves it to a file. The department derived from
 * the transaction type selects the container, the direction info generator and the subject
 * generator. The package gets a new doc flow id and subjects taken from the direction info.
 * Attachments are added through the base helper and mail files through a generator chosen per
 * document type, then the documents are packed and the container is written to SavePath.
 */
using System.IO;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentGenerators;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Models.Unformal;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using DictionaryPair = OnlineMK.Models.Out.Dict.DictionaryPair;
using System.Linq;
using EdoHandler.Regulations.Interfaces.Handlers.PackageSubject;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;

namespace EdoHandler.MessageHandler.Preparer.Container
{
    /// <summary>
    /// Построитель нетиповых контейнеров
    /// </summary>
    internal class UnformalContainerBuilder
        : BaseContainerBuilderOperations
        , IUnformalContainerBuilder
    {
        private readonly IContainerFactory _containerFactory;
        private readonly IDirectionInfoGeneratorFactory _directionInfoGeneratorFactory;
        private readonly IPackageSubjectGeneratorFactory _packageSubjectGeneratorFactory;
        private readonly IDocumentPreparer _documentPreparer;
        private readonly IDocumentGeneratorFactory _documentGeneratorFactory;

        public UnformalContainerBuilder(
            IContainerFactory containerFactory,
            IDirectionInfoGeneratorFactory directionInfoGeneratorFactory,
            IPackageSubjectGeneratorFactory packageSubjectGeneratorFactory,
            IDocumentPreparer documentPreparer,
            IDocumentGeneratorFactory documentGeneratorFactory)
        {
            _containerFactory = containerFactory;
            _directionInfoGeneratorFactory = directionInfoGeneratorFactory;
            _packageSubjectGeneratorFactory = packageSubjectGeneratorFactory;
            _documentPreparer = documentPreparer;
            _documentGeneratorFactory = documentGeneratorFactory;
        }

        /// <inheritdoc/>
        public async Task CreateContainer(IUnformalContainerParams unformalContainerParams)
        {
            // The department drives the choice of the container, the direction info generator and
            // the subject generator, so all three match.
            var departmentType = unformalContainerParams.TransactionType.GetDepartmentType();

            // The additional data is copied key by key into a Dictionary for the direction
            // generator. FillPackage gets no docFlowId, so each call starts a new doc flow with a
            // fresh GUID.
            var container = _containerFactory.Create(departmentType);

            // Получим DirectionInfo
            var directionInfo = await _directionInfoGeneratorFactory.GetGenerator(departmentType)
                .GenerateDirectionAsync(unformalContainerParams.BoxName,
                    new Dictionary
                    {
                        Dictionaries = unformalContainerParams.AdditionalData.Select(r =>
                            new DictionaryPair
                            {
                                Key = r.Key,
                                Value = r.Value
                            }).ToList()
                    });

            // Заполним пакет транзакции
            FillPackage(container.Package, unformalContainerParams.TransactionType);

            // Заполним субъектов транзакции
            _packageSubjectGeneratorFactory.GetGenerator(departmentType).FillSubjectsForFirstTransPackage(
                container.Package,
                directionInfo);

            // Добавим прикрепленные файлы
            AddDocs(container, unformalContainerParams.AttachmentsInfo, _documentPreparer);

            // Mail files follow the attachments in the container. Each one is built by the
            // generator for its own document type, and an empty MailFiles list adds nothing.
            foreach (var mailFile in unformalContainerParams.MailFiles)
            {
                container.Documents.Add(CreateDocument(mailFile));
            }

            // Documents are packed before saving, so the written file holds the packed content.
            await _documentPreparer.PackDocumentsAsync(container.Documents);

            // FileMode.Create overwrites an existing file, and the stream is disposed when the
            // method ends, after the save.
            using var f = new FileStream(
                unformalContainerParams.SavePath,
                FileMode.Create,
                FileAccess.ReadWrite);

            await container.SaveAsAsync(f);
        }

        /// <summary>
        /// Создать документ для сообщения
        /// </summary>
        /// <param name="mailFile">Файл сообщения</param>
        private IDocumentWithContent CreateDocument(IMailFile mailFile)
        {
            var documentType = mailFile.DocumentType;

            // The generator is picked per document type, so the files of one message can come from
            // different generators.
            var documentGenerator = _documentGeneratorFactory.GetGenerator(documentType);

            return documentGenerator.CreateDocument(mailFile);
        }
    }
}
