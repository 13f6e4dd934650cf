/*
 * Turns a received container file into a decrypted, prepared container in place and reports its
 * doc flow identifiers. The file is loaded and a direction is generated from the box name and the
 * package, using the department's generator. The direction chooses any custom decryption
 * certificates. The container is then unpacked and decrypted as incoming, its attachments are
 * unpacked and its documents are packed, in that order. The result overwrites the original file,
 * and the doc flow id plus the transaction, doc flow and department codes are returned.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Extension;
using EdoHandler.MessageHandler.Interface.Factories.InputHandler;
using EdoHandler.MessageHandler.Interface.Factories.InputHandler.ConvertChecker;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Models;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;
using EdoHandler.Regulations.Models.Common;
using EdoHandler.Regulations.Models.DirectionsInfo;
using FileProvider.FileSystem.Interfaces;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Exceptions;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Temp;
using DirectionInfo = EdoHandler.Regulations.Models.DirectionsInfo.DirectionInfo;

using EdoHandler.MessageHandler.InputHandler.DecryptCerts;
using EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers;
using EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.Interfaces;

namespace EdoHandler.MessageHandler.InputHandler
{
    internal class InputMessageHandler : IInputMessageHandler
    {
        private readonly IContainerLoader _containerLoader;
        private readonly IFileProvider _fileProvider;
        private readonly ILogger<InputMessageHandler> _logger;
        private readonly IMkResultBuilder _mkResultBuilder;
        private readonly ITempManager _tempManager;
        
        private readonly IDocumentPreparer _documentPreparer;
        private readonly IDirectionInfoGeneratorFactory _directionInfoGeneratorFactory;
        private readonly IContainerConvertChecker _containerConvertChecker;
        private readonly IDbDocFlowTransactionManagerFactory _dbDocFlowTransactionManagerFactory;
        private readonly IDecryptCertsGenerator _decryptCertsGenerator;
        private readonly IAttachmentsUnpackingServiceFactory _attachmentsUnpackingServiceFactory;

        public InputMessageHandler(ILogger<InputMessageHandler> logger, IFileProvider fileProvider,
            ITempManager tempManager, IMkResultBuilder mkResultBuilder, IContainerLoader containerLoader,
            IDocumentPreparer documentPreparer, IDirectionInfoGeneratorFactory directionInfoGeneratorFactory,
            IContainerConvertChecker containerConvertChecker, IDbDocFlowTransactionManagerFactory dbDocFlowTransactionManagerFactory, IDecryptCertsGenerator decryptCertsGenerator, IAttachmentsUnpackingServiceFactory attachmentsUnpackingServiceFactory)
        {
            _logger = logger;
            _containerLoader = containerLoader;
            _fileProvider = fileProvider;
            _tempManager = tempManager;
            _mkResultBuilder = mkResultBuilder;
            _documentPreparer = documentPreparer;
            _directionInfoGeneratorFactory = directionInfoGeneratorFactory;
            _containerConvertChecker = containerConvertChecker;
            _dbDocFlowTransactionManagerFactory = dbDocFlowTransactionManagerFactory;
            _decryptCertsGenerator = decryptCertsGenerator;
            _attachmentsUnpackingServiceFactory = attachmentsUnpackingServiceFactory;
        }

        /// <summary>
        /// Writes the container into a temp stream and stores that stream through the file
        /// provider, returning the stored id as a string.
        /// </summary>
        private async Task<string> SaveContainerGetId(IContainer container)
        {
            var stream = _tempManager.CreateStream();

            await container.SaveAsAsync(stream);

            var id = await _fileProvider.Store(stream);

            return id.ToString();
        }


        /// <summary>
        /// Any failure is logged and rethrown. If it happens before the replace at the end, the
        /// original file is left as it was.
        /// </summary>
        public async Task<IInputMessageHandlerResult> DecryptInputContainer(
            IInputContainerInfo inputContainerInfo)
        {
            _logger.LogInformation($"Обрабатываем контейнер {inputContainerInfo.Name}");
            try
            {
                DirectionInfo directionInfo;
                IContainer container;
                // The using block closes the input file before later steps delete and replace it
                // at the same path.
                await using (var stream = File.Open(inputContainerInfo.Path, FileMode.Open, FileAccess.ReadWrite))
                {
                    container = await _containerLoader.LoadContainerOriginal(inputContainerInfo.Name, stream);
                }

                // The direction has to exist before decryption, because the custom certificate
                // list is derived from it.
                directionInfo = await _directionInfoGeneratorFactory
                    .GetGenerator(container.Department)
                    .GenerateDirectionAsync(inputContainerInfo.BoxName, container.Package);

                var customCertificates =
                    _decryptCertsGenerator.CreateListFromDirection(directionInfo, container.Package.DocFlowType);

                // Decryption comes before attachment unpacking and document packing, since both
                // work on the decrypted documents.
                await container.UnpackAndDecrypt(customCertificates, ZalneTro.Abstractions.Enums.LoadContainerDirection.Incoming);

                await _attachmentsUnpackingServiceFactory.UnpackAttachments(container);
                
                await _documentPreparer.PackDocumentsAsync(container.Documents);

                // The processed container replaces the original file at the same path. It is first
                // saved beside the original, so the original stays in place if the save fails.
                var tempPath = inputContainerInfo.Path + ".tmp";

                // FileMode.Create truncates any .tmp left at this path by an earlier run.
                await using (var stream1 = File.Open(tempPath, FileMode.Create,
                    FileAccess.ReadWrite))
                {
                    await container.SaveAsAsync(stream1);
                }

                // The original is deleted first because File.Move with two arguments throws when
                // the destination file already exists.
                File.Delete(inputContainerInfo.Path);
                File.Move(tempPath, inputContainerInfo.Path);
                // The codes are taken from the decrypted container's package and department.
                var inputMessageHandlerResult = new InputMessageHandlerResult
                {
                    DocFlowId = container.Package.DocFlowId,
                    TransactionCode = container.Package.TransactionType.GetCode(),
                    DocFlowCode = container.Package.DocFlowType.GetCode(),
                    DepartmentType = container.Department.GetCode(),
                };

                return inputMessageHandlerResult;
            }
            catch (Exception e)
            {
                // A bare throw rethrows the exception with its original stack trace after it is
                // logged.
                _logger.LogError(e, "При расшифровке контейнера произошла ошибка!");
                throw;
            }
        }
    }
}
