/*
 * Prepares the documents of the RequestResultSubNotFss transaction and derives the transaction's
 * outcome from them. Each document gets a confirmed .xml name and is unpacked from its zip. Five
 * result and status document types, when flagged as archives, are nested SOAP envelopes; their
 * message is decoded and stored as the document's content, and their uuid and recipient id are
 * recorded. TryExtractDataFromFile then reads the visual content of four of those types and sets
 * TransStatus from a status element. Envelope and status errors are logged and swallowed, while
 * any other failure is logged and rethrown.
 */
using CommonModule.Interfaces.BaseFactory;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Common.Interfaces.Enums;
using Logger.Interfaces;
using System;
using UnpackContainer.Interfaces.Base;
using UnpackContainer.Interfaces.Specials;
using UnpackContainer.Interfaces.Support;
using System.Xml;
using Common.Interfaces.Support;
using FssXmlDecl.Pvso.PutMessageRequest;
using FileProvider.Interfaces;
using Helper.Static.Serialization;
using System.IO;
using FssXmlDecl.Pvso.PvsoSoapSedo;
using System.Collections.Generic;
using Helper.Static;

namespace UnpackContainer.Department.Fss.Edo.SubNotifyFss.TransData
{
    public class RequestResultSubNotFss : IPrepareTrans<SubNotifyFssTransType>, IPrepare
    {
        public RequestResultSubNotFss(IUnpackSupport unpackSupport, ILogger<RequestResultSubNotFss> logger, IFileProvider fileProvider)
        {
            _unpackSupport = unpackSupport;
            _logger = logger;
            _fileProvider = fileProvider;
        }

        private readonly IUnpackSupport _unpackSupport;
        private readonly ILogger<RequestResultSubNotFss> _logger;
        private readonly IFileProvider _fileProvider;

        public SubNotifyFssTransType TypeOfTrans => SubNotifyFssTransType.RequestResultSubNotFss;

        public void PrepareTransInfo(ITransInfo transInfo)
        {
            try
            {
                foreach (var doc in transInfo.PackageDesc.PackageDocs)
                {
                    doc.OriginalFileName = _unpackSupport.ConfirmFileName(doc.OriginalFileName, doc.DocType, ".xml");
                    doc.UnpactedSourceContent = _unpackSupport.UnpackAndSaveDataFromZip(doc.DocSourceContent, doc.OriginalFileName);
                    SubNotifyFssDocType docType = (SubNotifyFssDocType)doc.DocType.TypeInCode;

                    // Only these five document types are opened as an envelope, and only when they
                    // also arrive as an archive; AcknowledgeResultStatus is unpacked this way but
                    // gets no status check later.
                    bool isMatryoshka = docType == SubNotifyFssDocType.InsuredPersonRequestResult ||
                        docType == SubNotifyFssDocType.SocialAssignmentRequestResult ||
                        docType == SubNotifyFssDocType.LifeEventResponseResult ||
                        docType == SubNotifyFssDocType.EmploymentContractChangeNoticeStatus ||
                        docType == SubNotifyFssDocType.AcknowledgeResultStatus;

                    if (isMatryoshka && doc.CompresFormat == ZipContentType.Archive)
                    {
                        UnpackMatryoshka(doc);
                    }
                    else
                    {
                        // Documents that are not nested are shown straight from the unpacked
                        // source, keeping that file's extension.
                        doc.VisualizeContent = new MessageBroker.Messages.Dto.PackageDesc.DocDesc.Content()
                        {
                            InternalDocId = doc.UnpactedSourceContent.InternalDocId,
                            OriginalFileName = doc.OriginalFileName,
                            FileExtention = Path.GetExtension(doc.OriginalFileName)
                        };
                    }

                    // This runs after the visual content is set because it reads that content. A
                    // false result leaves TransStatus as it was and does not stop the loop. With
                    // several checked documents, each one can overwrite TransStatus, so the last
                    // one holding a known status decides.
                    if (TryExtractDataFromFile(transInfo, doc))//Устанавливаем сразу решение по совершению дальнейших дейстий транзакции основываясь на данных из документов 
                    {
                        _logger.LogInfo("Удачно вытащили статус документа!");
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при распаковке документов из транзакции [{TypeOfTrans}]");
                // Rethrowing stops the remaining documents and passes the failure to the caller.
                throw;
            }
        }

        /// <summary>
        /// Opens a SoapEnvelopePvsoSedo rather than a PutMessageRequest body, records the uuid, and
        /// names the stored files after it. Any exception is caught, and the unpacked source is
        /// shown instead.
        /// </summary>
        private void UnpackMatryoshka(CommonModule.Interfaces.PackageDesc.DocDesc.IDoc docInfo)
        {
            try
            {
                using (var sourceStream = _fileProvider.GetDocStream(docInfo.UnpactedSourceContent))
                {
                    var deserializedObject = XmlSerializationHelper.XmlDeserialize<SoapEnvelopePvsoSedo>(sourceStream);
                    if (deserializedObject.Body == null)
                    {
                        throw new Exception("Ожидалось что тут могут быть данные, но их тут нет UnpackMatryoshkadeserializedObject.Body");
                    }
                    if (deserializedObject.Body.SedoMessage == null)
                    {
                        throw new Exception("Ожидалось что тут могут быть данные, но их тут нет UnpackMatryoshkadeserializedObject.Body.SedoMessage");
                    }
                    if (deserializedObject.Body.SedoMessage.Result == null)
                    {
                        throw new Exception("Ожидалось что тут могут быть данные, но их тут нет UnpackMatryoshkadeserializedObject.Body.SedoMessage.Result");
                    }
                    // Message must be non-empty, not merely present, before it is turned into
                    // bytes.
                    if (string.IsNullOrEmpty(deserializedObject.Body.SedoMessage.Result.Message))
                    {
                        throw new Exception("Ожидалось что тут могут быть данные, но их тут нет UnpackMatryoshkadeserializedObject.Body.SedoMessage.Result.Message");
                    }

                    // uuid values accumulate: a new one is appended to an existing list, so one
                    // document can carry several.
                    if (!string.IsNullOrEmpty(deserializedObject.Body.SedoMessage.Result.Uuid))
                    {
                        if (!docInfo.ExtracktData.ContainsKey("uuid"))
                        {
                            docInfo.ExtracktData.Add("uuid", new List<string> { deserializedObject.Body.SedoMessage.Result.Uuid });
                        }
                        else
                        {
                            docInfo.ExtracktData["uuid"].Add(deserializedObject.Body.SedoMessage.Result.Uuid);
                        }
                    }

                    if (!string.IsNullOrEmpty(deserializedObject.Body.SedoMessage.Result.RecipientId))
                    {
                        _logger.LogInfo($"Добавим информацию о rnsRegNum в словарь со значением [" + deserializedObject.Body.SedoMessage.Result.RecipientId + "]");
                        // rnsRegNum keeps the first value written, unlike uuid above.
                        if (!docInfo.ExtracktData.ContainsKey("rnsRegNum"))
                        {
                            docInfo.ExtracktData.Add("rnsRegNum", new List<string> { deserializedObject.Body.SedoMessage.Result.RecipientId });
                        }
                    }
                    else
                    {
                        _logger.LogInfo($"Не добавим КОД РНС так как его нет в сообщении!");
                    }
                    // The trimmed message is turned into bytes by FromBase64IfNeed and stored as a
                    // new document.
                    using (var resultStream = new MemoryStream(StringConvertSupport.FromBase64IfNeed(deserializedObject.Body.SedoMessage.Result.Message.Trim())))
                    {
                        _logger.LogInfo(deserializedObject.Body.SedoMessage.Result.Message.Trim());
                        resultStream.Seek(0, System.IO.SeekOrigin.Begin);
                        // The stored original is named after the envelope's uuid, which the checks
                        // above do not require.
                        var content = new MessageBroker.Messages.Dto.PackageDesc.DocDesc.Content()
                        {
                            FileExtention = ".bin",
                            InternalDocId = Guid.NewGuid(),
                            OriginalFileName = deserializedObject.Body.SedoMessage.Result.Uuid
                        };
                        _fileProvider.SaveDocToStorage(content, resultStream);
                        docInfo.OriginalContent = content;
                        // The visual name prefers the document type's Type string and falls back
                        // to the uuid; for example, an empty Type with uuid "u1" gives the name
                        // "u1".
                        docInfo.VisualizeContent = new MessageBroker.Messages.Dto.PackageDesc.DocDesc.Content()
                        {
                            InternalDocId = content.InternalDocId,
                            FileExtention = ".xml",
                            OriginalFileName = string.IsNullOrEmpty(docInfo.DocType.Type) ? 
                                deserializedObject.Body.SedoMessage.Result.Uuid: 
                                docInfo.DocType.Type
                        };
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при парсинге документа!");
                // Fallback: the document is shown from the unpacked source with that file's own
                // extension.
                docInfo.VisualizeContent = new MessageBroker.Messages.Dto.PackageDesc.DocDesc.Content()
                {
                    InternalDocId = docInfo.UnpactedSourceContent.InternalDocId,
                    OriginalFileName = docInfo.OriginalFileName,
                    FileExtention = Path.GetExtension(docInfo.OriginalFileName)
                };
            }
        }

        /// <summary>
        /// Returns true when the document is one of the four status-checked types and its status
        /// element was found, whether or not the text matched a known value. Returns false for any
        /// other type, and on any error, which is logged.
        /// </summary>
        private bool TryExtractDataFromFile(ITransInfo transInfo, IDoc packageDescDoc)
        {
            try
            {
                SubNotifyFssDocType docType = (SubNotifyFssDocType)packageDescDoc.DocType.TypeInCode;
                if (docType == SubNotifyFssDocType.InsuredPersonRequestResult ||
                    docType == SubNotifyFssDocType.SocialAssignmentRequestResult ||
                    docType == SubNotifyFssDocType.LifeEventResponseResult ||
                    docType == SubNotifyFssDocType.EmploymentContractChangeNoticeStatus)
                {
                    // The status is read from VisualizeContent: after a successful nested unpack
                    // that is the decoded message, otherwise it is the unpacked source file.
                    using (var sourceStream = _fileProvider.GetDocStream(packageDescDoc.VisualizeContent))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // A null resolver stops XmlDocument from fetching external DTDs or
                        // entities referenced by the loaded file.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(sourceStream);
                        switch (docType)
                        {
                            case SubNotifyFssDocType.InsuredPersonRequestResult:
                                {
                                    // local-name() matches the root and status elements whatever
                                    // namespace they carry; a missing status element throws, and
                                    // the catch turns that into false.
                                    var node = xmlDoc.SelectSingleNode($"/*[local-name() = 'insuredPersonResponse']/*[local-name() = 'status']");
                                    if (node == null)
                                    {
                                        throw new Exception("В xml [" + xmlDoc.InnerXml + "] не найдено статуса хотя он там должен быть");
                                    }
                                    _logger.LogInfo($"Пытаемся определить  " + node.InnerText + $"  статус наш по статусу из xml [" + xmlDoc.InnerXml + "]");

                                    // The comparison ignores case, so "received" matches too.
                                    // RECEIVED and PROCESSED mean success and ERROR means failure;
                                    // any other text leaves TransStatus unchanged but still
                                    // returns true.
                                    if (node.InnerText.Equals("RECEIVED", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        transInfo.PackageDesc.TransStatus = TransactionState.Succes;
                                    }
                                    else
                                    if (node.InnerText.Equals("PROCESSED", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        transInfo.PackageDesc.TransStatus = TransactionState.Succes;
                                    }
                                    else
                                    if (node.InnerText.Equals("ERROR", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        transInfo.PackageDesc.TransStatus = TransactionState.Failed;
                                    }
                                    return true;

                                }
                                
                            case SubNotifyFssDocType.SocialAssignmentRequestResult:
                                {
                                    // This is the same three-way mapping as above, read from the
                                    // status element under approveSocialAssistResult.
                                    var node = xmlDoc.SelectSingleNode($"/*[local-name() = 'approveSocialAssistResult']/*[local-name() = 'status']");
                                    if (node == null)
                                    {
                                        throw new Exception("В xml [" + xmlDoc.InnerXml + "] не найдено статуса хотя он там должен быть");
                                    }
                                    _logger.LogInfo($"Пытаемся определить  " + node.InnerText + $"  статус наш по статусу из xml [" + xmlDoc.InnerXml + "]");

                                    if (node.InnerText.Equals("RECEIVED", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        transInfo.PackageDesc.TransStatus = TransactionState.Succes;
                                    }
                                    else
                                    if (node.InnerText.Equals("ERROR", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        transInfo.PackageDesc.TransStatus = TransactionState.Failed;
                                    }
                                    else
                                    if (node.InnerText.Equals("PROCESSED", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        transInfo.PackageDesc.TransStatus = TransactionState.Succes;
                                    }
                                    return true;

                                }
                            case SubNotifyFssDocType.EmploymentContractChangeNoticeStatus:
                                {
                                    // This type carries a numeric statusGeneral instead: "0" and
                                    // "1" set Failed, "2" sets Succes, and any other value leaves
                                    // the status as it was.
                                    var node = xmlDoc.SelectSingleNode($"/*[local-name() = 'noticeTerminationResponse']/*[local-name() = 'statusGeneral']");
                                    if (node == null)
                                    {
                                        throw new Exception("В xml [" + xmlDoc.InnerXml + "] не найдено статуса хотя он там должен быть");
                                    }
                                    _logger.LogInfo($"Пытаемся определить " + node.InnerText + $" статус наш по статусу из xml [" + xmlDoc.InnerXml + "]");

                                    if (node.InnerText.Equals("0", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        transInfo.PackageDesc.TransStatus = TransactionState.Failed;
                                    }
                                    else
                                    if (node.InnerText.Equals("1", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        transInfo.PackageDesc.TransStatus = TransactionState.Failed;
                                    }
                                    else
                                    if (node.InnerText.Equals("2", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        transInfo.PackageDesc.TransStatus = TransactionState.Succes;
                                    }
                                    return true;
                                }
                              case SubNotifyFssDocType.LifeEventResponseResult:
                                {
                                    // Only ERROR and PROCESSED are mapped here, so RECEIVED or any
                                    // other text keeps the current status.
                                    var node = xmlDoc.SelectSingleNode($"/*[local-name() = 'eventLifeResult']/*[local-name() = 'status']");
                                    if (node == null)
                                    {
                                        throw new Exception("В xml [" + xmlDoc.InnerXml + "] не найдено статуса хотя он там должен быть");
                                    }
                                    _logger.LogInfo($"Пытаемся определить " + node.InnerText + $" статус наш по статусу из xml [" + xmlDoc.InnerXml + "]");

                                    if (node.InnerText.Equals("ERROR", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        transInfo.PackageDesc.TransStatus = TransactionState.Failed;
                                    }
                                    else
                                    if (node.InnerText.Equals("PROCESSED", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        transInfo.PackageDesc.TransStatus = TransactionState.Succes;
                                    }
                                    return true;
                                }
                        }
                    }
                    return true;
                }

                // Types outside the four checked ones, AcknowledgeResultStatus included, are only
                // logged here and return false.
                _logger.LogInfo($"Документ с типом [{docType:D}:{docType}] не будет проверен по содержимому");
                return false;
            }
            catch (Exception e)
            {
                // The exception is logged with the document type in its regulation form and
                // swallowed, so one bad status file does not stop PrepareTransInfo.
                _logger.LogError(e, "Не удалось определить статус документа [" + packageDescDoc.DocType.GetTypeInCodeLikeRegulation() + "]");
                return false;
            }
        }
    }
}
