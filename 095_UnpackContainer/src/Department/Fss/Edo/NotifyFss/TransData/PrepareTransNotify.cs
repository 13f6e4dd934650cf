/*
 * Prepares Notify transactions. Each document's file name is normalised, and each compressed
 * document is unzipped and read according to its archive kind. A plain archive holds a SOAP
 * envelope whose Notice attachment, Base64-encoded, is saved as the visual content. A non-nested
 * archive holds a SEDO SOAP envelope whose Base64 message is saved as the original content; for
 * BaseDelivery documents that message is itself a Notice, and its attachment becomes the visual
 * content. Along the way the SEDO result's uuid, recipient id and confirmation request go into the
 * document's extracted data, where NotifyFssCommon.PostProcessDocs later reads NeedConfirm.
 */
namespace UnpackContainer.Department.Fss.Edo.NotifyFss.TransData {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;
    using Common.Interfaces.Enums;
    using CommonModule.Interfaces.MsgInterfaces;
    using CommonModule.Interfaces.PackageDesc.DocDesc;
    using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
    using FileProvider.Interfaces;
    using FssXmlDecl.NoticeXml;
    using FssXmlDecl.Pvso.PvsoSoapNotice;
    using FssXmlDecl.Pvso.PvsoSoapSedo;
    using Helper.Static;
    using Helper.Static.Serialization;
    using Logger.Interfaces;
    using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
    using UnpackContainer.Interfaces.Specials;
    using UnpackContainer.Interfaces.Support;

    public class PrepareTransNotify : IPrepareTrans<NotifyFssTransType> {
        private readonly IFileProvider _fileProvider;
        private readonly ILogger<PrepareTransNotify> _logger;
        private readonly IUnpackSupport _unpackSupport;

        public PrepareTransNotify(IFileProvider fileProvider, ILogger<PrepareTransNotify> logger, IUnpackSupport unpackSupport) {
            _fileProvider = fileProvider;
            _logger = logger;
            _unpackSupport = unpackSupport;
        }

        public NotifyFssTransType TypeOfTrans => NotifyFssTransType.Notify;

        public void PrepareTransInfo(ITransInfo transInfo) {
            // Replaces the package-level dictionary with an empty one, which lets
            // NotifyFssCommon.PostProcessDocs add NeedConfirm afterwards without hitting a
            // duplicate key.
            transInfo.PackageDesc.CommonPackageExtrData = new Dictionary<string, List<string>>();

            foreach (var docInfo in transInfo.PackageDesc.PackageDocs) {

                // The name is normalised for every document, compressed or not.
                docInfo.OriginalFileName = _unpackSupport.ConfirmFileName(docInfo.OriginalFileName, docInfo.DocType, ".xml");

                // Perform unzipping and saving things.
                if (docInfo.IsCompressed) UnpackAndSaveDoc(docInfo);

            }
        }

        private void UnpackAndSaveDoc(IDoc docInfo) {
            #region Unzip

            using (var unzipDescFile
                = _unpackSupport.UnpackAndSaveDataFromZip(docInfo.DocSourceContent, out var unpactedContent, docInfo.OriginalFileName)) {
                docInfo.UnpactedSourceContent = unpactedContent;
                // ZipWithoutSignInside is read as an envelope holding a Notice, and ZipNoNested as
                // a SEDO envelope wrapping a Base64 message; any other format throws
                // ArgumentOutOfRangeException.
                switch (docInfo.CompresFormat) {
                    case ZipContentType.ZipWithoutSignInside:
                        UnpackOnlyZip(docInfo, unzipDescFile.SourceStream);
                        break;
                    case ZipContentType.ZipNoNested:
                        UnpackMatryoshka(docInfo, unzipDescFile.SourceStream);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                #endregion

            }
        }

        private void UnpackMatryoshka(IDoc docInfo, Stream unpackContent) {
            #region Distributed data and save piece files

            try {
                // The unzipped stream is passed as it is, without the rewind that UnpackOnlyZip
                // performs.
                var deserObject = XmlSerializationHelper.XmlDeserialize<SoapEnvelopePvsoSedo>(unpackContent);

                // Each level is checked in turn so that the exception text names the first missing
                // part; a blank Message counts as missing.
                if (deserObject.Body == null) {
                    throw new Exception("Ожидалось что тут могут быть данные, но их тут нет UnpackMatryoshka_deseObject.Body");
                }

                if (deserObject.Body.SedoMessage == null) {
                    throw new Exception("Ожидалось что тут могут быть данные, но их тут нет UnpackMatryoshka_deseObject.Body.SedoMessage");
                }

                if (deserObject.Body.SedoMessage.Result == null) {
                    throw new Exception("Ожидалось что тут могут быть данные, но их тут нет UnpackMatryoshka_deseObject.Body.SedoMessage.Result");
                }

                if (string.IsNullOrEmpty(deserObject.Body.SedoMessage.Result.Message)) {
                    throw new Exception("Ожидалось что тут могут быть данные, но их тут нет UnpackMatryoshka_deseObject.Body.SedoMessage.Result.Message");
                }

                // Every non-empty uuid is appended, so if the uuid key already exists the new
                // value joins the existing list.
                if (!string.IsNullOrEmpty(deserObject.Body.SedoMessage.Result.Uuid)) {
                    if (!docInfo.ExtracktData.ContainsKey("uuid"))
                    {
                        docInfo.ExtracktData.Add("uuid",
                            new List<string>(1) { deserObject.Body.SedoMessage.Result.Uuid });
                    }
                    else {
                        docInfo.ExtracktData["uuid"].Add(deserObject.Body.SedoMessage.Result.Uuid);
                    }
                }
                
                if (!string.IsNullOrEmpty(deserObject.Body.SedoMessage.Result.RecipientId)) {
                    _logger.LogInfo(
                        $"Добавим информацию о rnsRegNum в словарь со значением [{deserObject.Body.SedoMessage.Result.RecipientId}]");
                    
                    // Unlike uuid, only the first recipient id is kept, and later ones are
                    // ignored.
                    if (!docInfo.ExtracktData.ContainsKey("rnsRegNum")) {
                        docInfo.ExtracktData.Add("rnsRegNum",
                            new List<string>(1) {deserObject.Body.SedoMessage.Result.RecipientId});
                    }
                }
                else {
                    _logger.LogInfo("Не добавим КОД РНС так как его нет в сообщении!");
                }

                // Trim removes surrounding whitespace before Base64 decoding; invalid Base64
                // throws FormatException, which the catch below logs.
                using (var internalStreamForInternalContent = new MemoryStream(Convert.FromBase64String(deserObject.Body.SedoMessage.Result.Message.Trim()))) {
                    // The decoded message is stored with a .bin extension and the uuid as its
                    // name, which is null or empty when the result carried no uuid.
                    var internalContent = new Content {
                        FileExtention = ".bin",
                        InternalDocId = Guid.NewGuid(),
                        OriginalFileName = deserObject.Body.SedoMessage.Result.Uuid
                    };

                    _fileProvider.SaveDocToStorage(internalContent, internalStreamForInternalContent);
                    docInfo.OriginalContent = internalContent;

                    // Only BaseDelivery payloads are parsed further; for every other document type
                    // the stored message itself is shown as XML.
                    if (docInfo.DocType.TypeInCode == (int)NotifyFssDocType.BaseDelivery) {
                        _logger.LogInfo(
                            $"Тип документа [{NotifyFssDocType.BaseDelivery}] вытащим вложение изнутри!");
                        // Rewinds so that the Notice deserialiser reads the payload from its
                        // start, wherever saving left the stream position.
                        internalStreamForInternalContent.Seek(0, SeekOrigin.Begin);
                        var serializer = new XmlSerializer(typeof(Notice));
                        var xmlContent = (Notice) serializer.Deserialize(internalStreamForInternalContent);

                        if (xmlContent == null) {
                            throw new Exception("Ожидалось что тут могут быть данные, но их тут нет UnpackMatryoshka_deseObjectNotice");
                        }

                        SaveDocFromNotice(docInfo, xmlContent);
                    }
                    else {
                        // Reuses the stored message's InternalDocId, so visual and original
                        // content refer to the same stored file; the name is the document type
                        // name or, when that is empty, the uuid.
                        docInfo.VisualizeContent = new Content() {
                            InternalDocId = internalContent.InternalDocId,
                            FileExtention = ".xml",
                            OriginalFileName = string.IsNullOrEmpty(docInfo.DocType.Type)
                                ? deserObject.Body.SedoMessage.Result.Uuid
                                : docInfo.DocType.Type,
                        };
                    }
                }

                // This per-document entry makes PostProcessDocs set the package flag to "1"
                // regardless of the document types.
                if (deserObject.Body.SedoMessage.Result.NeedConfirm) {
                    docInfo.ExtracktData.Add(Common.ExtraKeys.NeedConfirm, new List<string> {"1"});
                }
            }
            catch (Exception ex) {
                // Every failure, including the checks above, is logged and rethrown unchanged.
                _logger.LogError(ex, $"Ошибка при распаковке матрешки!");
                throw;
            }

            #endregion Distributed data and save piece files
        }

        private void UnpackOnlyZip(IDoc docInfo, Stream unpackContent) {
            #region Distributed data and save piece files

            try {
                // Seek is attempted only on seekable streams, since on others it throws
                // NotSupportedException.
                if (unpackContent.CanSeek) {
                    unpackContent.Seek(0, SeekOrigin.Begin);
                }

                var serializer = new XmlSerializer(typeof(SoapEnvelopePvsoNotice));
                var deserObject = (SoapEnvelopePvsoNotice)serializer.Deserialize(unpackContent);

                // The Notice inside Body is checked by SaveDocFromNotice.
                if (deserObject.Body == null) {
                    throw new Exception("Ожидалось что тут могут быть данные, но их тут нет _deseObject.Body");
                }

                SaveDocFromNotice(docInfo, deserObject.Body.Notice);
            }
            catch (Exception ex) {
                _logger.LogError(ex, $"Ошибка при распаковке зипа24555!");
                throw;
            }

            #endregion Distributed data and save piece files
        }

        /// <summary>
        /// Shared by both archive kinds: it validates the Notice, then saves its Base64 attachment
        /// as the document's visual content, replacing any earlier value.
        /// </summary>
        private void SaveDocFromNotice(IDoc docInfo, Notice notice) {
            #region Check data contract

            // All five checks must pass; the batch number and the attachment extension later form
            // the saved file's name.
            if (notice == null) {
                throw new Exception("Ожидалось что тут могут быть данные, но их тут нет!_notice!");
            }

            if (notice.Attachment == null) {
                throw new Exception("Ожидалось что тут могут быть данные, но их тут нет!_notice.VisualizeContent!");
            }

            if (string.IsNullOrEmpty(notice.Attachment.Content)) {
                throw new Exception("Ожидалось что тут могут быть данные, но их тут нет!_notice.VisualizeContent.Content!");
            }

            if (string.IsNullOrEmpty(notice.BatchNum)) {
                throw new Exception("Ожидалось что тут могут быть данные, но их тут нет!_notice.BatchNum!");
            }

            if (string.IsNullOrEmpty(notice.Attachment.Ext)) {
                throw new Exception("Ожидалось что тут могут быть данные, но их тут нет!_notice.VisualizeContent.Ext!");
            }

            #endregion Check data contract

            #region Save extraacted content
            using (var internalStreamForInternalContent = new MemoryStream(Convert.FromBase64String(notice.Attachment.Content))) {
                // The extension is normalised first so that the same value serves both as
                // FileExtention and as the suffix passed when building the name from the batch
                // number.
                var fileExtention = ExtentionOfFileStrOperations.CheckExtStrToStartWithDot(notice.Attachment.Ext);

                var savedEntity = new Content() {
                    FileExtention = fileExtention,
                    InternalDocId = Guid.NewGuid(),
                    OriginalFileName = ExtentionOfFileStrOperations.ConcatFileNameWithExtIfNeded(notice.BatchNum, fileExtention)
                };

                _fileProvider.SaveDocToStorage(savedEntity, internalStreamForInternalContent);

                docInfo.VisualizeContent = savedEntity;
            }
            #endregion
        }
    }
}
