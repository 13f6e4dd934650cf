/*
 * Prepares ConfRead transactions. For every document it normalises the file name. For each
 * compressed document it unzips the source, reads a SOAP PutMessageRequest envelope and stores the
 * Base64-decoded Message as the document's visual content. PrepareTransInfo drives the loop,
 * UnpackAndSaveDoc opens the archive and checks its kind, and UnpackContent validates the envelope
 * and saves the payload through the file provider.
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
    using FssXmlDecl.Pvso.PutMessageRequest;
    using Helper.Static.Serialization;
    using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
    using UnpackContainer.Interfaces.Specials;
    using UnpackContainer.Interfaces.Support;

    public class PrepareTransConfirmRead : IPrepareTrans<NotifyFssTransType> {
        private readonly IFileProvider _fileProvider;
        private readonly IUnpackSupport _unpackSupport;

        public NotifyFssTransType TypeOfTrans => NotifyFssTransType.ConfRead;

        public PrepareTransConfirmRead(IFileProvider fileProvider, IUnpackSupport unpackSupport) {
            _fileProvider = fileProvider;
            _unpackSupport = unpackSupport;
        }

        public void PrepareTransInfo(ITransInfo transInfo) {
            // Each package starts with an empty shared dictionary, discarding whatever the
            // description carried before.
            transInfo.PackageDesc.CommonPackageExtrData = new Dictionary<string, List<string>>();

            foreach (var docInfo in transInfo.PackageDesc.PackageDocs) {
                // Perform unzipping and saving things.
                docInfo.OriginalFileName = _unpackSupport.ConfirmFileName(docInfo.OriginalFileName, docInfo.DocType, ".xml");
                // Uncompressed documents only get the normalised file name.
                if (docInfo.IsCompressed) UnpackAndSaveDoc(docInfo);
            }
        }

        private void UnpackAndSaveDoc(IDoc docInfo) {
            #region Unarchive content

            // The returned object is disposed when the block ends, so its SourceStream must be
            // fully consumed inside it.
            using (var extractedContent
                = _unpackSupport.UnpackAndSaveDataFromZip(docInfo.DocSourceContent, out var unpactedContent, docInfo.OriginalFileName)) {
                docInfo.UnpactedSourceContent = unpactedContent;

                // Both archive kinds carry the envelope directly and share one path; any other
                // format stops unpacking with ArgumentOutOfRangeException.
                switch (docInfo.CompresFormat) {
                    case ZipContentType.ZipWithoutSignInside:
                    case ZipContentType.ZipNoNested:
                        UnpackContent(docInfo, extractedContent.SourceStream);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                #endregion
            }
        }

        private void UnpackContent(IDoc docInfo, Stream sourceFileInf) {
            PutMessageRequestEnvelopeBody deserializedObj
                = XmlSerializationHelper.XmlDeserialize<PutMessageRequestEnvelopeBody>(sourceFileInf);

            #region Recognize PutMessageRequestEnvelopeBody

            // Each level of the envelope is checked in turn so that the exception names the first
            // missing part; an empty Message counts as missing.
            if (deserializedObj == null) {
                throw new Exception("Не удалось распаковать объект!");
            }

            if (deserializedObj.Body == null) {
                throw new Exception("Не удалось распаковать объект deserializedObj.Body !");
            }

            if (deserializedObj.Body.PutMessageRequest == null) {
                throw new Exception("Не удалось распаковать объект deserializedObj.Body.PutMessageRequest!");
            }

            if (string.IsNullOrEmpty(deserializedObj.Body.PutMessageRequest.Message)) {
                throw new Exception("Не удалось распаковать объект deserializedObj.Body.PutMessageRequest.Message!");
            }

            #endregion

            // Message is Base64 text; Convert.FromBase64String throws FormatException when the
            // text is not valid Base64.
            using (var internalStreamForInternalContent = new MemoryStream(Convert.FromBase64String(deserializedObj.Body
                .PutMessageRequest.Message))) {
                // ConfirmFileName runs again, this time on the name already normalised in
                // PrepareTransInfo, and the extension of the result becomes the stored file's
                // extension.
                var originalFileName = _unpackSupport.ConfirmFileName(docInfo.OriginalFileName, docInfo.DocType, ".xml");

                var savedEntity = new Content {
                    OriginalFileName = originalFileName,
                    FileExtention = Path.GetExtension(originalFileName),
                    InternalDocId = Guid.NewGuid()
                };

                // Each call stores the payload under a freshly generated InternalDocId.
                _fileProvider.SaveDocToStorage(savedEntity, internalStreamForInternalContent);

                docInfo.VisualizeContent = savedEntity;
            }
        }
    }
}
