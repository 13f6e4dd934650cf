/*
 * Builds outgoing containers and their mail headers in two flows: CreateReadyMessage makes a
 * transaction's first container from files, and CreateResignMessage makes an answer container from
 * a saved base container. Both follow one order: build the container, compute its MK result,
 * generate and validate the DirectionInfo, post-process, sign, pack and encrypt, write the
 * container to SavePath, and finally generate the header from HeaderData. The file is written only
 * after PackAndEncryptAsync finishes, and the header is built only after saving. Any exception is
 * logged with its message and rethrown unchanged. A registration number goes into the header only
 * for social fund directions.
 */
using System.IO;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Exceptions;
using EdoHandler.MessageHandler.Interface.Factories.OutputHandler;
using EdoHandler.MessageHandler.Interface.Factories.Preparer;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor.PostProcessors;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Managers;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Models;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Extensions.Regulations;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Interfaces.Handlers.PackageSubject;
using System;
using System.Collections.Generic;
using System.Linq;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ContainerCertificateManager;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.OutputHandler
{
    /// <summary>
    /// Keeps only injected collaborators in readonly fields, so no state carries over from one
    /// message to the next.
    /// </summary>
    class OutputMessageHandler : IOutputMessageHandler
    {
        private readonly IContainerLoader _containerLoader;
        private readonly IContainerBuilder _containerBuilder;
        private readonly IDocumentPostProcessorFactory _documentPostProcessorFactory;
        private readonly IDocumentPreparer _documentPreparer;
        private readonly IHeaderGeneratorAdapter _headerGenerator;
        private readonly IMkResultBuilder _mkResultBuilder;
        private readonly IPackageSubjectGeneratorFactory _packageSubjectGeneratorFactory;
        private readonly IDirectionInfoGeneratorFactory _directionInfoGeneratorFactory;
        private readonly ILogger<OutputMessageHandler> _logger;
        private readonly IDocumentContentDisposeManager _documentContentDisposeManager;
        private readonly IContainerCertificateManager _containerCertificateManager;

        public OutputMessageHandler(
            IDocumentPreparer documentPreparer,
            IHeaderGeneratorAdapter headerGenerator,
            IMkResultBuilder mkResultBuilder,
            IPackageSubjectGeneratorFactory packageSubjectGeneratorFactory,
            IDocumentPostProcessorFactory documentPostProcessorFactory,
            IContainerLoader containerLoader,
            IContainerBuilder containerBuilder,
            IDirectionInfoGeneratorFactory directionInfoGeneratorFactory,
            ILogger<OutputMessageHandler> logger,
            IDocumentContentDisposeManager documentContentDisposeManager,
            IContainerCertificateManager containerCertificateManager)
        {
            _containerLoader = containerLoader;
            _containerBuilder = containerBuilder;
            _directionInfoGeneratorFactory = directionInfoGeneratorFactory;
            _logger = logger;
            _documentPreparer = documentPreparer;
            _headerGenerator = headerGenerator;
            _mkResultBuilder = mkResultBuilder;
            _packageSubjectGeneratorFactory = packageSubjectGeneratorFactory;
            _documentPostProcessorFactory = documentPostProcessorFactory;
            _documentContentDisposeManager = documentContentDisposeManager;
            _containerCertificateManager = containerCertificateManager;
        }


        /// <summary>
        /// Создание первого контейнера транзакции, в доступном для отправки виде.
        /// </summary>
        public async Task<IOutputHandlerResult> CreateReadyMessage(IContainerCreateParam containerCreateParams)
        {
            try
            {
                _logger.LogInformation(
                    $"Создание контейнера для файла {containerCreateParams.MainDocumentInfo.Info.OriginalFileName} ящик {containerCreateParams.Info.BoxName}");

                var transactionType = containerCreateParams.Info.TransactionType;
                var departType = transactionType.GetDepartmentType();
                var container = await _containerBuilder.CreateContainerAsync(containerCreateParams);
                var mkResultAdapter = await _mkResultBuilder.BuildAsync(container, true, false);
                var mainDocDictionary = mkResultAdapter.MainDocumentDictionary;
                // After the merge, this same mainDocDictionary is the object later passed to
                // AddReadyDescDocIfNeed, to signing and to the header.
                AddDataToDictionary(mainDocDictionary, containerCreateParams.AdditionalData);
                var directionInfoProcessor = _directionInfoGeneratorFactory.GetGenerator(transactionType.GetDepartmentType());
                var directionInfo =
                    await directionInfoProcessor.GenerateDirectionAsync(containerCreateParams.Info.BoxName, mkResultAdapter.MainDocumentDictionary);
                // Validation runs before certificates, signing or encryption, so an invalid
                // direction stops creation before any file is created at SavePath.
                directionInfoProcessor.ValidateDirection(directionInfo);

                await _containerCertificateManager.AddCertificateInfoAsync(container, directionInfo);

                await _documentPreparer.AddReadyDescDocIfNeed(container, mainDocDictionary, directionInfo);
                _packageSubjectGeneratorFactory.GetGenerator(departType)
                    .FillSubjectsForFirstTransPackage(container.Package, directionInfo);
                await _documentPostProcessorFactory.GetProcessor(container.Department)
                    .PostProcessAsync(container, mkResultAdapter);
                // Documents are signed before they are packed and encrypted on the next line; this
                // order is kept in both flows.
                await _documentPreparer.SignDocumentsAsync(container, directionInfo, mainDocDictionary);
                await _documentPreparer.PackAndEncryptAsync(transactionType, container.Documents, directionInfo);
                // The save comes after encryption and before header generation, so a failure while
                // generating the header still leaves the written file in place.
                await SaveContainerAsync(containerCreateParams.Info.SavePath, container);
                var headerData = CreateHeaderData(container, directionInfo, mainDocDictionary);
                var mailHeader = _headerGenerator.Generate(headerData);


                return new OutputHandlerResult { MailHeader = mailHeader.MessageHeader};
            }
            catch (Exception exception)
            {
                _logger.LogError($"Ошибка создания контейнера: {exception.Message}");
                // A bare throw rethrows the original exception with its stack trace; the log entry
                // records only the message text.
                throw;
            }
        }

        /// <summary>
        /// Создание ответного контейнера. Подходит для ресайна и ответов.
        /// </summary>
        public async Task<IOutputHandlerResult> CreateResignMessage(IResignCreateParamBasedOn createParams)
        {
            try
            {
                _logger.LogInformation($"Создаем ресайн на контейнер {createParams.BaseContainerName} docFlowId {createParams.DocFlowId}");

                var transactionType = createParams.Info.TransactionType;
                var answerTransType = transactionType.AnswerTransactionType;
                // A transaction type with no answer type cannot be answered, so the exception is
                // raised before any file is opened; the catch below logs it and rethrows it like
                // any other error.
                if (answerTransType == null)
                {
                    throw new AnswerNotNeedException(transactionType);
                }
                
                IContainer baseContainer;
                // The file stream is disposed when this block ends, so after it the base container
                // is used without the stream that it was loaded from.
                await using (var stream = new FileStream(createParams.BaseContainerPath, FileMode.Open, FileAccess.ReadWrite))
                {
                    baseContainer = await _containerLoader.LoadUnpackedContainer(createParams.BaseContainerName, stream,
                        LoadContainerDirection.ReadSign);
                }
                // The MK result comes from the base container, and its main document dictionary
                // seeds the answer container built next.
                var mkResultAdapter = await _mkResultBuilder.BuildAsync(baseContainer, true, false);
                var container = await _containerBuilder.CreateAnswerContainerAsync(baseContainer,
                    createParams.Info.BoxName, mkResultAdapter.MainDocumentDictionary);

                var directionInfoProcessor = _directionInfoGeneratorFactory.GetGenerator(transactionType.GetDepartmentType());
                // Unlike the first-container flow, the direction here is generated from the new
                // container's Package instead of from an MK dictionary.
                var directionInfo = await directionInfoProcessor.GenerateDirectionAsync(createParams.Info.BoxName, container.Package);
                directionInfoProcessor.ValidateDirection(directionInfo);

                await _documentPostProcessorFactory.GetProcessor(container.Department)
                    .PostProcessAsync(container, mkResultAdapter);
                // An empty dictionary takes the place of the main document dictionary that the
                // first-container flow passes to signing.
                await _documentPreparer.SignDocumentsAsync(container, directionInfo, new());
                // Document content is released through the dispose manager between signing and
                // packing, keyed by the answer package's transaction type.
                await _documentContentDisposeManager.DisposeContentAsync(container.Package.TransactionType, container.Documents);
                                
                // Packing uses the answer transaction type, not the transaction type of the base
                // container.
                await _documentPreparer.PackAndEncryptAsync(answerTransType, container.Documents, directionInfo);
                await SaveContainerAsync(createParams.Info.SavePath, container);
                
                // BaseContainerMid becomes the header's ParentMid, which links this answer to its
                // base message; the header's dictionary is empty.
                var headerData = CreateHeaderData(container, directionInfo, new Dictionary(), createParams.BaseContainerMid);
                var mailHeader = _headerGenerator.Generate(headerData);

                return new OutputHandlerResult { MailHeader = mailHeader.MessageHeader};
            }
            catch (Exception exception)
            {
                _logger.LogError($"Ошибка создания ресайна: {exception.Message}");
                throw;
            }
        }

        private async Task SaveContainerAsync(string path, IContainer container)
        {
            // FileMode.Create creates the file or truncates an existing one, so an earlier
            // container at the same path is overwritten; the stream is disposed when the method
            // completes.
            await using var envelopeFile = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            await container.SaveAsAsync(envelopeFile);
        }

        /// <summary>
        /// The sender e-mail comes from the organization info and the recipient from the monitor
        /// e-mail; parentMid stays null unless a resign passes one.
        /// </summary>
        private IHeaderData CreateHeaderData(IContainer container, DirectionInfo directionInfo,
            Dictionary mainDocDict,
            string parentMid = null)
        {
            return new HeaderData
            {
                Container = container,
                From = directionInfo.OrgInfo.Email,
                To = directionInfo.MonitorEmail,
                MainDocDictionary = mainDocDict,
                ParentMid = parentMid,
                RegNum = CreateRegNum(container.Package, directionInfo, mainDocDict)
            };
        }

        /// <summary>
        /// Upserts each additional pair: entries with an equal key (case-sensitive string Equals)
        /// are removed, then the new pair is appended, so each key ends up once with its newest
        /// value. Example: the dictionary holds A=1, C=4 and the additional data holds A=2, B=3;
        /// the result is C=4, A=2, B=3. A null or empty additional dictionary returns at once
        /// without changes.
        /// </summary>
        private void AddDataToDictionary(Dictionary dictionary, IDictionary<string, string> additionalData)
        {
            if (additionalData == null || !additionalData.Any())
            {
                return;
            }

            foreach (var (key, value) in additionalData)
            {
                dictionary.Dictionaries.RemoveAll(q => q.Key.Equals(key));
                dictionary.Dictionaries.Add(
                    new DictionaryPair
                    {
                        Key = key,
                        Value = value
                    });
            }
        }

        /// <summary>
        /// Only a SocFundDirectionInfo yields a number, and every other direction gives null. Its
        /// Rns is used when present; otherwise the last dot-separated part of the sender id is
        /// taken, so "a.b.123" gives "123", and an id with no dot is returned whole.
        /// </summary>
        private string CreateRegNum(IPackage package, DirectionInfo directionInfo, Dictionary mkDic)
        {
            switch (directionInfo.ConcreteDirection)
            {
                case SocFundDirectionInfo fss:
                    var regNo = fss.Rns;
                    if (string.IsNullOrEmpty(regNo))
                    {
                        regNo = package.Sender.Id.Split('.').Last();
                    }

                    return regNo;
                default:
                    return null;
            }
        }
    }
}
