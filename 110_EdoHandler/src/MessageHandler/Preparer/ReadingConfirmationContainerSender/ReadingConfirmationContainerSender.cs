/*
 * Sends a reading confirmation for an Fss document flow. PrepareAsync loads the flow by id, then
 * asks GetConfirmMessageReadRequestXmlAsync to find the flow's response record, serialize a
 * request carrying its request uuid and write that XML to a temp file. That file becomes the main
 * document of a container, which the output handler facade builds at a second temp path. The path
 * is then handed to the document sender together with the produced mail header and the flow's box
 * name. Any failure is logged and rethrown as a single exception type that carries the original
 * message.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.MainDb.Base;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ReadingConfirmationContainerSender;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Models;
using EdoHandler.MessageHandler.Models.ConfirmMessageReadRequest;
using EdoHandler.MessageHandlerFacade.Interface;
using Fss.Exceptions;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ZalneTro.Abstractions.Xml;
using DocumentSenderService.Interfaces;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments.FSS.DocFlow.Notification;
using ZalneTro.Abstractions.Temp;

namespace EdoHandler.MessageHandler.Preparer.ReadingConfirmationContainerSender
{
    /// <inheritdoc cref="IReadingConfirmationContainerSender"/>
    internal class ReadingConfirmationContainerSender : IReadingConfirmationContainerSender
    {
        private readonly IDocFlowsRepo<FssDocFlow> _fssFlowsRepo;
        private readonly IDocFlowResponseRepo<FssResponse> _fssResponseRepo;
        private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;
        private readonly IOutputHandlerFacade _outputHandlerFacade;
        private readonly ITempManager _tempManager;
        private readonly IDocumentSenderService _documentSender;
        private readonly ILogger<ReadingConfirmationContainerSender> _logger;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ReadingConfirmationContainerSender(IDocFlowsRepo<FssDocFlow> fssFlowsRepo,
            IDocFlowResponseRepo<FssResponse> fssResponseRepo,
            IXmlWithCacheSerializer xmlWithCacheSerializer,
            IOutputHandlerFacade outputHandlerFacade, 
            ITempManager tempManager,
            IDocumentSenderService documentSender, 
            ILogger<ReadingConfirmationContainerSender> logger)
        {
            _fssFlowsRepo = fssFlowsRepo;
            _fssResponseRepo = fssResponseRepo;
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
            _outputHandlerFacade = outputHandlerFacade;
            _tempManager = tempManager;
            _documentSender = documentSender;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task<bool> PrepareAsync(long idDocFlow)
        {
            // Every error inside, including both not-found cases, ends in the catch below, so
            // callers see only FssConfirmationNoticeException; true is the only value ever
            // returned.
            try
            {
                FssDocFlow docFlow = await _fssFlowsRepo.GetFirstOrDefaultById(idDocFlow);

                if (docFlow is null)
                {
                    throw new Exception(
                        $"Не найден документооборот по id {idDocFlow}");
                }

                // The XML file is written first because its path is needed as the main document's
                // FilePath in the create parameters below.
                string requestMessageXmlFilePath =
                    await GetConfirmMessageReadRequestXmlAsync(idDocFlow);
                // This same path is both the container's SavePath and the path given to the
                // sender, which ties the built container to what gets sent.
                var savePath = _tempManager.CreateTempFile();

                // The flow's Rns is passed under the FcRns key. The main document's file name is
                // the transaction type name with .xml appended, and the flow's own DocFlowId and
                // box name are reused.
                var containerCreateParam = new ContainerCreateParam
                {
                    AdditionalData = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { MkFlagsConst.FcRns, docFlow.Rns }
                    },
                    Info = new BaseCreateInfo
                    {
                        BoxName = docFlow.BoxName,
                        TransactionType = TransactionType.ReadingConfirmation,
                        SavePath = savePath,
                        DocFlowId = docFlow.DocFlowId
                    },
                    MainDocumentInfo = new RegulationDocumentInfo
                    {
                        Info = new Models.FileInfo
                        {
                            OriginalFileName = $"{TransactionType.ReadingConfirmation.Name}.xml",
                            FilePath = requestMessageXmlFilePath
                        },
                        Type = DocumentType.ReadingConfirmation
                    }
                };

                var msgRes = await _outputHandlerFacade.CreateOutputMessageFiles(containerCreateParam);
                // No result of the send is inspected; success is reported as soon as this call
                // returns without throwing.
                _documentSender.SendFssResponse(savePath, msgRes.MailHeader, docFlow.BoxName);

                return true;
            }
            catch (Exception ex)
            {
                // Only the message text is logged and carried into the new exception, so the
                // original exception is not attached as an inner exception.
                _logger.LogError(ex.Message);
                throw new FssConfirmationNoticeException(ex.Message);
            }
        }

        /// <summary>
        /// Looks up the first response whose IdDocFlow matches, wraps its ReqUuid in a
        /// read-confirmation request, and returns the path of a new temp file holding the
        /// serialized XML.
        /// </summary>
        private async Task<string> GetConfirmMessageReadRequestXmlAsync(long idDocFlow)
        {
            FssResponse fssResponse = await _fssResponseRepo.GetFirstWhereAsync(r => r.IdDocFlow == idDocFlow);

            if (fssResponse is null)
            {
                throw new Exception($"Не найдена запись в таблице fss_response по req_id_doc_flow {idDocFlow}");
            }

            var confirmMessageReadRequest = new ConfirmMessageReadRequest
            {
                Uuids = new Uuids()
                {
                    Uuid = fssResponse.ReqUuid
                }
            };

            var namespaces = new XmlSerializerNamespaces();
            // Registers a fixed prefix for the request's namespace so the serializer emits it
            // instead of a generated one.
            namespaces.Add("fss", "http://www.fss.ru/integration/types/sedo/arm/v01");
            // The serialized stream is read back into a string and rewritten to a new temp file;
            // the reader and the stream are disposed only after the file has been written.
            await using (Stream tempStream = _xmlWithCacheSerializer.SerializeXml(confirmMessageReadRequest, Encoding.UTF8, namespaces))
            {
                using var streamReader = new StreamReader(tempStream);

                var filePath = _tempManager.CreateTempFile();
                string text = await streamReader.ReadToEndAsync();

                await File.WriteAllTextAsync(filePath, text);
                return filePath;
            }
        }
    }
}
