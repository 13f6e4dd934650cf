/*
 * Builds document containers for the delivery side and answer containers for incoming ones.
 * CreateContainerAsync either loads a received .zip as a ready container or assembles a new one
 * from the main document and its attachments through the shared FillPackage and AddDocs helpers.
 * CreateAnswerContainerAsync looks up the incoming transaction type in a table of handlers filled
 * in the constructor and otherwise defers to the generic answer factory. The handlers draw on the
 * box repository, the answer factory or the FSS message processor. The read-confirmation handler
 * builds its answer by hand from serialized XML and writes a value back into the caller's main
 * document dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.MainDb.Repo.Common;
using EdoHandler.MessageHandler.Exceptions;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Models.ConfirmMessageReadRequest;
using Microsoft.Extensions.Logging;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Extensions;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;

namespace EdoHandler.MessageHandler.Preparer.Container
{
    /// <summary>
    /// Класс построений контейнеров передаваемые модулям доставки.
    /// </summary>
    internal class ContainerBuilder
        : BaseContainerBuilderOperations
        , IContainerBuilder
    {
        private readonly ILogger<ContainerBuilder> _logger;
        private readonly IContainerFactory _containerFactory;
        private readonly IDocumentPreparer _documentPreparer;
        private readonly IContainerLoader _containerLoader;
        private readonly IBoxesRepo _boxesRepo;
        private readonly IAnswerContainerFactory _answerContainerFactory;
        private readonly IFssMessageProcessor _fssMessageProcessor;
        private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;
        private readonly IDisposeManager _disposeManager;
        private readonly IDocumentFactory _documentFactory;
        /// <summary>
        /// Maps an incoming transaction type to a handler that takes the original container, the
        /// box name and the main document dictionary; it is filled once in the constructor and only
        /// read afterwards.
        /// </summary>
        private readonly IDictionary<TransactionType, Func<IContainer, string, Dictionary, Task<IContainer>>> 
            _factoryFuncs;

        public ContainerBuilder(
            ILogger<ContainerBuilder> logger,
            IContainerFactory containerFactory,
            IDocumentPreparer documentPreparer,
            IContainerLoader containerLoader,
            IBoxesRepo boxesRepo,
            IAnswerContainerFactory answerContainerFactory,
            IFssMessageProcessor fssMessageProcessor,
            IXmlWithCacheSerializer xmlWithCacheSerializer, 
            IDisposeManager disposeManager,
            IDocumentFactory documentFactory)
        {
            _logger = logger;
            _containerFactory = containerFactory;
            _documentPreparer = documentPreparer;
            _containerLoader = containerLoader;
            _boxesRepo = boxesRepo;
            _answerContainerFactory = answerContainerFactory;
            _fssMessageProcessor = fssMessageProcessor;
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
            _disposeManager = disposeManager;
            _documentFactory = documentFactory;
            // These transaction types need a specially built answer, and any other type falls back
            // to the generic answer factory. Cyrovel protocol and letter share one handler, as do
            // FSS download result and download notice. Duplicate keys make this initializer throw
            // ArgumentException when the object is constructed.
            _factoryFuncs = new Dictionary<TransactionType, Func<IContainer, string, Dictionary, Task<IContainer>>>
            {
                { ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType.ProcessingNotice, PovedProcessingNoticeAnswer },
                { ZalneTro.Departments.CYROVEL.DocFlow.Report.TransactionType.Protocol, StatLetterAndReportResultAnswer },
                { ZalneTro.Departments.CYROVEL.DocFlow.LetterAgencyFSGS.TransactionType.Letter, StatLetterAndReportResultAnswer },
                { ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadResult, FssReportResultAnswer },
                { ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadNotice, FssReportResultAnswer },
                { ZalneTro.Departments.FSS.DocFlow.Subscription.TransactionType.ResultOfRequest, ReadConfirmationToResultAnswerRequirement }
            };
        }

        /// <summary>
        /// Формируем контейнеры передаваемые сервису доставке
        /// На каждый входящий контейнер от доставки (кроме запросов модулей ЭДО) необходимо сформировать ответный контейнер
        /// </summary>
        /// <param name="containerCreateParam">Информация о контейнерах доставки для подготовки контейнерных форматов</param>
        /// <returns>Сформированый контейнер</returns>
        public async Task<IContainer> CreateContainerAsync(IContainerCreateParam containerCreateParam)
        {
            // Only the extension of the original file name decides the path. The comparison is
            // lowercased, so "Report.ZIP" counts as ".zip", while a name without an extension
            // yields an empty string and goes to the file-based path.
            var fileExtension = Path.GetExtension(containerCreateParam.MainDocumentInfo.Info.OriginalFileName);
            if (!string.IsNullOrEmpty(fileExtension) && fileExtension.ToLower().Equals(".zip"))
            {
                // A zip is taken as a complete container and loaded as it is, so the transaction
                // type, DocFlowId and attachments in the parameter play no part on this path.
                return await CreateContainerFromSame(containerCreateParam.MainDocumentInfo);
            }

            // Все остальные формируем контейнер из файлов
            return CreateContainerFromFiles(containerCreateParam);
        }

        /// <summary>
        /// Формирует контейнер ответа на входящий документ из ящика
        /// </summary>
        /// <param name="original">Входящий контейнер</param>
        /// <param name="boxName">Ящик для ответа</param>
        /// <param name="mainDocumentDictionary">Главный документ входящего контейнера</param>
        /// <returns>Контейнер ответа</returns>
        public async Task<IContainer> CreateAnswerContainerAsync(
            IContainer original,
            string boxName,
            Dictionary mainDocumentDictionary)
        {
            // A type found in the table gets its handler, e.g. FSS DownloadNotice goes to
            // FssReportResultAnswer; a type not in the table gets the generic answer.
            if (_factoryFuncs.ContainsKey(original.Package.TransactionType))
            {
                return await _factoryFuncs[original.Package.TransactionType]
                    .Invoke(original, boxName, mainDocumentDictionary);
            }
            
            return await _answerContainerFactory.CreateAnswerContainer(original);
        }
        
        /// <summary>
        /// Формируем контейнер из файлов
        /// </summary>
        private IContainer CreateContainerFromFiles(IContainerCreateParam containerCreateParam)
        {
            var transactionType = containerCreateParam.Info.TransactionType;
            // The department comes from the transaction type, so the factory creates a container
            // of the matching department.
            var container = _containerFactory.Create(transactionType.GetDepartmentType());

            // Passing the incoming DocFlowId keeps an existing flow; a null or empty id gets a new
            // GUID written as 32 hex digits.
            FillPackage(container.Package, transactionType, containerCreateParam.Info.DocFlowId);

            // The main document is added before the attachments, so it is the first entry in
            // Documents.
            container.Documents.Add(_documentPreparer.CreateDocument(containerCreateParam.MainDocumentInfo));

            AddDocs(container, containerCreateParam.AttachmentsInfo, _documentPreparer);

            return container;
        }

        /// <summary>
        /// Если пришел контейнер целиком, то распаковываем его
        /// </summary>
        private async Task<IContainer> CreateContainerFromSame(
            IRegulationDocumentInfo containerInfo)
        {
            FileStream? stream = null;
            try
            {
                // The file is opened by FilePath; OriginalFileName only serves as the container
                // name below.
                stream = File.Open(containerInfo.Info.FilePath, FileMode.Open, FileAccess.ReadWrite);

                var containerName = containerInfo.Info.OriginalFileName;
                // For a PFR EFS report whose name starts with "efs_report.", that text is removed
                // from the name, so "efs_report.abc.zip" is loaded as "abc.zip"; any other name is
                // used unchanged.
                if (containerInfo.Type.GetDocFlowType() == ZalneTro.Departments.PFR.DocFlow.DocFlowType.ReportEfs
                    && containerInfo.Info.OriginalFileName.StartsWith("efs_report."))
                {
                    containerName = containerInfo.Info.OriginalFileName.Replace("efs_report.", string.Empty);
                }

                // Awaited inside the try, so the stream is disposed only after the loader has
                // finished reading it.
                return await _containerLoader.LoadUnpackedContainer(containerName, stream, LoadContainerDirection.FromTk);
            }
            finally
            {
                // The stream is still null when File.Open threw; then there is nothing to dispose
                // and the exception propagates.
                if (stream != null)
                {
                    await stream.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Уведомление о рассмотрении признается достаточным для подтверждения доставки.
        /// В случае если вид УСЭДО имеет значение «УСЭДО с оператором» в запросе
        /// направляется значение transportId полученное из выгруженного документа.
        /// В противном случае передается значение null.
        /// </summary>
        private async Task<IContainer> PovedProcessingNoticeAnswer(
            IContainer original, 
            string boxName,
            Dictionary mainDocumentDictionary)
        {
            // The transport id is read from the main document dictionary under
            // MkFlagsConst.TransportId and handed on as it is; the box name plays no part here.
            var transportId = mainDocumentDictionary
                .FirstOrDefaultTx(MkFlagsConst.TransportId);

            return await _answerContainerFactory.CreateFssPovedRequestResultAsync(original, transportId);
        }
        
        /// <summary>
        /// Формирует контейнер ответа на письмо и протокол Росстата
        /// </summary>
        /// <param name="original">Входящий контейнер</param>
        /// <param name="boxName">Ящик для ответа</param>
        /// <param name="mainDocumentDictionary">Главный документ входящего контейнера</param>
        /// <returns>Контейнер ответа</returns>
        private async Task<IContainer> StatLetterAndReportResultAnswer(
            IContainer original,
            string boxName,
            Dictionary mainDocumentDictionary)
        {
            // The box is looked up by an Id equal to boxName, and its OrgName is what the answer
            // factory receives.
            var box = await _boxesRepo.GetFirstWhereAsync(q => q.Id == boxName);

            return await _answerContainerFactory.CreateCyrovelAnswerContainer(original, box!.OrgName);
        }
        
        /// <summary>
        /// Формирует контейнер ответа на результат загрузки отчета ФСС
        /// </summary>
        /// <param name="original">Входящий контейнер</param>
        /// <param name="boxName">Ящик для ответа</param>
        /// <param name="mainDocumentDictionary">Главный документ входящего контейнера</param>
        /// <returns>Контейнер ответа</returns>
        private async Task<IContainer> FssReportResultAnswer(
            IContainer original, 
            string boxName,
            Dictionary mainDocumentDictionary)
        {
             // Only the original container is needed; the box name and the dictionary play no
             // part.
             return await _answerContainerFactory.CreateFssReportResultAsync(original);
        }

        /// <summary>
        /// Формирует контейнер подтверждения входящего запроса о направлении результата 
        /// после ознакомления с результатом выездной проверки страхователя
        /// </summary>
        /// <param name="original">Входящий контейнер</param>
        /// <param name="boxName">Ящик для ответа</param>
        /// <param name="mainDocumentDictionary">Главный документ входящего контейнера</param>
        /// <returns>Контейнер ответа</returns>
        /// <exception cref="AnswerNotNeedException">Исключение в случае когда ответ отправлять не нужно</exception>
        private async Task<IContainer> ReadConfirmationToResultAnswerRequirement(
            IContainer original,
            string boxName,
            Dictionary mainDocumentDictionary)
        {
            // Only the first document of either notification type is answered, and other documents
            // are ignored. When none is present, no answer is sent.
            var document = original.Documents
                .FirstOrDefault(q => q.DocumentType == ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType.NotificationAcceptanceDeskAudit
                    || q.DocumentType == ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType.NotificationAcceptanceOnSiteInspection);

            if (document == null)
            {
                throw new AnswerNotNeedException(original.Package.TransactionType);
            }

            // The possible answer types come from the document's type; an empty list means this
            // type has no answer, so none is sent.
            var answerDocumentType = document.DocumentType.AnswerDocumentType;
            if (!answerDocumentType.Any())
            {
                throw new AnswerNotNeedException(original.Package.TransactionType);
            }
            // Any exception raised in this block, including the AnswerNotNeedException thrown
            // inside it, is logged as an error and replaced by a new AnswerNotNeedException for
            // the same transaction type, so callers only ever see that exception type.
            try
            {
                var unpackResult = await _fssMessageProcessor.UnpackFromMessage(document);
                // The pattern matches only a non-null result with NeedConfirm true; a null result
                // and NeedConfirm false both end without an answer.
                if (unpackResult is not { NeedConfirm: true })
                {
                    _logger.LogWarning("На ТС315/316 не требуется отправлять ПП. Выходим.");
                    throw new AnswerNotNeedException(original.Package.TransactionType);
                }

                // The first answer type in the list is the one used.
                var answerDocument = _documentFactory.CreateWithContent(answerDocumentType.FirstOrDefault());
                // The content is the serialized read-confirmation request that carries the Uuid
                // from the unpacked message.
                answerDocument.Content = GetConfirmMessageReadRequestXmlAsync(unpackResult.Uuid);
                answerDocument.ContentType = "SOAP_XML";
                answerDocument.IdDoc = Guid.NewGuid().ToString("N");
                // The file name comes from the type name, so a type named X gives "X.xml".
                answerDocument.OriginalFileName = answerDocument.DocumentType.Name + ".xml";

                // Заполняем контейнер
                var container = _containerFactory.Create(original.Department);
                // The answer keeps the original doc flow id and doc flow type so that it belongs
                // to the same flow, and its transaction type is the answer type of the incoming
                // one.
                container.Package.DocFlowId = original.Package.DocFlowId;
                container.Package.TransactionType = original.Package.TransactionType.AnswerTransactionType;
                container.Package.DocFlowType = original.Package.DocFlowType;
                // Sender and receiver are swapped so that the answer goes back to whoever sent the
                // original.
                container.Package.Receiver = original.Package.Sender;
                container.Package.Sender = original.Package.Receiver;
                container.Documents.Add(answerDocument);

                var parts = original.Package.Receiver.Id.Split('.');
                if (!parts.Any())
                {
                    _logger.LogWarning("В ресивере отсуствует значение id");
                    throw new AnswerNotNeedException(original.Package.TransactionType);
                }

                // With one part the whole id is used, otherwise the second part: "A.B.C" gives
                // "B", and "A" gives "A".
                var mainDocumentDictionaryFcRns = parts.Length == 1 ? parts[0] : parts[1];

                // The value goes into the caller's dictionary, not into the container, so the
                // caller sees the FcRns pair after this method returns. Each call adds a new pair
                // without looking for an existing key.
                mainDocumentDictionary
                    .Dictionaries
                    .Add(new DictionaryPair
                    {
                        Key = MkFlagsConst.FcRns,
                        Value = mainDocumentDictionaryFcRns
                    });

                return container;
            }
            catch (Exception exception)
            {
                _logger.LogError($"При подготовке контейнера ПП ошибка: {exception}");
                throw new AnswerNotNeedException(original.Package.TransactionType);
            }
        }

        private Stream GetConfirmMessageReadRequestXmlAsync(string uuidMessage)
        {
            // The request wraps a single uuid.
            var confirmMessageReadRequest = new ConfirmMessageReadRequest
            {
                Uuids = new Uuids
                {
                    Uuid = uuidMessage
                }
            };

            // Binds the prefix "fss" to the given namespace URI for the serialized elements.
            var xmlSerializerNamespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
            xmlSerializerNamespaces.Add("fss", "http://www.fss.ru/integration/types/sedo/arm/v01");

            // The serializer returns a stream that holds the XML encoded as UTF-8.
            var fileStreamConfirmationRequest = _xmlWithCacheSerializer.SerializeXml(
                confirmMessageReadRequest,
                System.Text.Encoding.UTF8,
                xmlSerializerNamespaces);

            // The stream is registered with the dispose manager instead of being disposed here,
            // because it becomes the answer document's content and must stay readable after this
            // method returns.
            _disposeManager.AsyncDisposables.Add(fileStreamConfirmationRequest);
            
            return fileStreamConfirmationRequest;
        }
    }
}
