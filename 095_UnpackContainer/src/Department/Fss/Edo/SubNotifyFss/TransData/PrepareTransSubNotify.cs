/*
 * Prepares the documents of the SubNotFssConfSender transaction: each document gets a confirmed
 * .xml file name, and its zipped source is unpacked and saved. Documents flagged as archives are
 * treated as a nested envelope. A PutMessageRequest SOAP body is deserialized from them, its
 * recipient id is recorded as rnsRegNum, and its base64 message is decoded and stored as a new
 * document that becomes both the original and the visual content. Other documents are shown
 * straight from the unpacked source. A failure in the nested step falls back to the unpacked
 * source; any other failure is logged and rethrown.
 */
using System;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using FileProvider.Interfaces;
using FssXmlDecl.Pvso.PutMessageRequest;
using Helper.Static.Serialization;
using Logger.Interfaces;
using UnpackContainer.Interfaces.Base;
using UnpackContainer.Interfaces.Specials;
using UnpackContainer.Interfaces.Support;
using CommonModule.Interfaces.MsgInterfaces;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using System.IO;
using Common.Interfaces.Enums;
using Common.Interfaces.Support;
using System.Collections.Generic;

namespace UnpackContainer.Department.Fss.Edo.SubNotifyFss.TransData
{
    public class PrepareTransSubNotify: IPrepareTrans<SubNotifyFssTransType>, IPrepare
    {
        public PrepareTransSubNotify(IFileProvider fileProvider, ILogger<PrepareTransSubNotify> logger ,IUnpackSupport unpackSupport)
        {
            _fileProvider = fileProvider;
            _logger = logger;
            _unpackSupport = unpackSupport;
        }

        #region Поля

        private readonly IFileProvider _fileProvider;
        private readonly ILogger<PrepareTransSubNotify> _logger;
        private readonly IUnpackSupport _unpackSupport;

        #endregion
        #region Реализация 

        /// <summary>
        /// This is the transaction type this preparator handles, and it is also named in the error
        /// log below.
        /// </summary>
        public SubNotifyFssTransType TypeOfTrans => SubNotifyFssTransType.SubNotFssConfSender;

		public void PrepareTransInfo(ITransInfo transInfo)
		{
			try
			{
                foreach (var doc in transInfo.PackageDesc.PackageDocs)
				{
                    // The name is fixed before unpacking because UnpackAndSaveDataFromZip receives
                    // it, and the fallback visual content reuses its extension.
                    doc.OriginalFileName = _unpackSupport.ConfirmFileName(doc.OriginalFileName, doc.DocType, ".xml");
                    doc.UnpactedSourceContent = _unpackSupport.UnpackAndSaveDataFromZip(doc.DocSourceContent, doc.OriginalFileName);
                    SubNotifyFssDocType docType = (SubNotifyFssDocType)doc.DocType.TypeInCode;

                    // Only archive-flagged documents are opened as a nested envelope; for all
                    // others the unpacked source itself is what gets shown.
                    if (doc.CompresFormat == ZipContentType.Archive)
                    {
                        UnpackMatryoshka(doc);
                    }
                    else
                    {
                        doc.VisualizeContent = new Content ()
                        {
                            InternalDocId = doc.UnpactedSourceContent.InternalDocId,
                            OriginalFileName = doc.OriginalFileName,
                            FileExtention = Path.GetExtension(doc.OriginalFileName)
                        };
                    }
				}
			}
			catch (Exception e)
			{ 
                _logger.LogError(e, $"Ошибка при распаковке документов из транзакции [{TypeOfTrans}]");
                // Rethrowing stops processing of the remaining documents and passes the failure to
                // the caller.
                throw;
			}
		}

        #endregion
        #region Support

        /// <summary>
        /// Every exception inside is caught here, so one malformed envelope does not abort the loop
        /// in PrepareTransInfo.
        /// </summary>
        private void UnpackMatryoshka(CommonModule.Interfaces.PackageDesc.DocDesc.IDoc docInfo)
        {
            try
            {
                PutMessageRequestEnvelopeBody deserializedObject;
                using (var sourceStream = _fileProvider.GetDocStream(docInfo.UnpactedSourceContent))
                {
                    deserializedObject = XmlSerializationHelper.XmlDeserialize<PutMessageRequestEnvelopeBody>(sourceStream);
                    // Body, PutMessageRequest and Message are checked level by level, so a missing
                    // part raises a described exception that ends in the fallback below.
                    if (deserializedObject.Body == null)
                    {
                        throw new Exception("Ожидалось что тут могут быть данные, но их тут нет UnpackMatryoshkadeserializedObject.Body");
                    }
                    if (deserializedObject.Body.PutMessageRequest == null)
                    {
                        throw new Exception("Ожидалось что тут могут быть данные, но их тут нет UnpackMatryoshkadeserializedObject.Body.PutMessageRequest");
                    }
                    if (deserializedObject.Body.PutMessageRequest.Message == null)
                    {
                        throw new Exception("Ожидалось что тут могут быть данные, но их тут нет UnpackMatryoshkadeserializedObject.Body.PutMessageRequest.Message");
                    }
                    if (!string.IsNullOrEmpty(deserializedObject.Body.PutMessageRequest.RecipientId))
                    {
                        _logger.LogInfo($"Добавим информацию о rnsRegNum в словарь со значением [" + deserializedObject.Body.PutMessageRequest.RecipientId + "]");
                        // An rnsRegNum already present on the document is kept, and the recipient
                        // id is added only when the key is absent.
                        if (!docInfo.ExtracktData.ContainsKey("rnsRegNum"))
                        {
                            docInfo.ExtracktData.Add("rnsRegNum", new List<string> { deserializedObject.Body.PutMessageRequest.RecipientId });
                        }
                    }
                    else
                    {
                        _logger.LogInfo($"Не добавим КОД РНС так как его нет в сообщении!");
                    }
                    // The trimmed message is decoded as base64; text that is not valid base64
                    // makes Convert.FromBase64String throw, and that also ends in the fallback.
                    using (var resultStream = new MemoryStream(Convert.FromBase64String(deserializedObject.Body.PutMessageRequest.Message.Trim())))
                    {
                        _logger.LogInfo(deserializedObject.Body.PutMessageRequest.Message.Trim());
                        resultStream.Seek(0, System.IO.SeekOrigin.Begin);
                        var content = new Content()
                        {
                            FileExtention = ".bin",
                            InternalDocId = Guid.NewGuid(),
                            OriginalFileName = docInfo.OriginalFileName
                        };
                        // The decoded bytes are stored under a fresh id with a .bin extension; the
                        // visual content reuses that id but presents it under a confirmed .xml
                        // name.
                        _fileProvider.SaveDocToStorage(content, resultStream);
                        docInfo.OriginalContent = content;
                        docInfo.VisualizeContent = new Content()
                        {
                            InternalDocId = content.InternalDocId,
                            FileExtention = ".xml",
                            OriginalFileName = _unpackSupport.ConfirmFileName(docInfo.OriginalFileName, docInfo.DocType, ".xml")
                        };
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при парсинге документа!");
                // Fallback: the document is shown from the unpacked source with that file's own
                // extension, and OriginalContent is not touched here.
                docInfo.VisualizeContent = new Content()
                {
                    InternalDocId = docInfo.UnpactedSourceContent.InternalDocId,
                    OriginalFileName = docInfo.OriginalFileName,
                    FileExtention = Path.GetExtension(docInfo.OriginalFileName)
                };
            }
        }

        #endregion
    }
}
