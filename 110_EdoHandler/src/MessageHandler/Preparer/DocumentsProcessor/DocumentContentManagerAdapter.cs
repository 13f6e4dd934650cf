/*
 * Produces readable streams from FSS document content and, for some transactions, unwraps them
 * first. GetStreamWithNameAsync gets the raw content, either from the FSS message processor or
 * from the content manager. For Report transactions on report or registry documents, it tries to
 * strip a PKCS#7 wrapper. For DownloadResult transactions on acceptance or refusal notices, it
 * unwraps the content, unzips it and picks out the .htm receipt. The other public methods build on
 * this path. Where they replace a stream, they dispose the one replaced, and they compare streams
 * by reference to tell whether a step produced a new one.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using Helper.Static.Common.Stream;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Models;
using ZalneTro.Abstractions.Temp;
using FssDocumentType = ZalneTro.Departments.FSS.DocFlow.Report.DocumentType;
using FssTransactionType = ZalneTro.Departments.FSS.DocFlow.Report.TransactionType;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using System;
using System.IO;
using System.Linq;
using ZalneTro.Helpers.Abstractions.Choosers;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.Extensions.Regulations;
using EdoHandler.Regulations.Extensions;
using System.Runtime.CompilerServices;

namespace EdoHandler.MessageHandler.Preparer.DocumentsProcessor
{
    internal class DocumentContentManagerAdapter : IDocumentContentManagerAdapter
    {
        private readonly IDocumentContentManager _documentContentManager;
        private readonly IDocumentFactory _documentFactory;
        private readonly IIxdeTro _ixdeTro;
        private readonly ITempManager _tempManager;
        private readonly IArchiveFactory _archiveFactory;
        private readonly IFssMessageProcessor _fssMessageProcessor;
        private readonly IIxdeTroVerifySign _ixdeTroVerifySign;
        /// <summary>
        /// Document types whose Report-transaction content is tried for PKCS#7 unwrapping.
        /// </summary>
        private readonly List<DocumentType> _reportReportDocuments = new List<DocumentType> 
        { (DocumentType)FssDocumentType.Report, (DocumentType)FssDocumentType.Registry };

        /// <summary>
        /// Document types whose DownloadResult-transaction content is unwrapped, unzipped and
        /// searched for an .htm receipt.
        /// </summary>
        private readonly List<DocumentType> _reportDownloadResultDocuments = new()
        {
            (DocumentType)FssDocumentType.AcceptanceForProcessingNotification,
            (DocumentType)FssDocumentType.RefusalNotificationQuittance
        };

        public DocumentContentManagerAdapter(IDocumentContentManager documentContentManager, IDocumentFactory documentFactory, IIxdeTro ixdeTro, ITempManager tempManager, IArchiveFactory archiveFactory, IFssMessageProcessor fssMessageProcessor)
        {
            _documentContentManager = documentContentManager;
            _documentFactory = documentFactory;
            _ixdeTro = ixdeTro;
            _tempManager = tempManager;
            _archiveFactory = archiveFactory;
            _fssMessageProcessor = fssMessageProcessor;
            // Keeps the VerifySign accessor that the detach path uses for SOAP and XML detaching.
            _ixdeTroVerifySign = _ixdeTro.VerifySign;
        }

        public Task<Stream> UnpackDocument(IDocumentWithContent document)
            => _documentContentManager.UnpackDocument(document);

        public Task<Stream> UnpackDocumentNewStream(IDocumentWithContent document)
            => _documentContentManager.UnpackDocumentNewStream(document);

        public async Task<StreamWithName> GetStreamWithNameAsync(TransactionType transactionType, IDocumentWithContent document)
        {
            Stream content;
            // The FSS processor takes over unpacking only for types it says it supports;
            // everything else goes through the content manager into a new stream.
            if (_fssMessageProcessor.SupportUnpack(document.DocumentType))
            {
                content = (await _fssMessageProcessor.UnpackFromMessage(document)).MessageContent;
            }
            else
            {
                content = await UnpackDocumentNewStream(document);
            }
            
            // Rewinds the stream because the unwrap and unzip steps below read from the start.
            content.SeekToBeginIfCan();

            if (IsReportTransaction(transactionType, document.DocumentType))
            {
                var unpackStream = GetUnpackStream(content);
                // GetUnpackStream hands back the same instance when unwrapping fails, so the input
                // is disposed only when a separate unwrapped stream replaced it.
                if (unpackStream != content)
                    await content.DisposeAsync();
                content = unpackStream;
            }
            else if (IsDownloadResultTransaction(transactionType, document.DocumentType))
            {
                // Returns early, so the name comes from the archive entry (or is absent) rather
                // than from the document.
                return await GetProcessDownloadStreamWithNameAsync(content);
            }


            return new StreamWithName
            {
                Stream = content,
                Name = document.GetDocumentName()
            };
        }

        private bool IsReportTransaction(TransactionType transactionType, DocumentType documentType)
            => transactionType == FssTransactionType.Report && _reportReportDocuments.Contains(documentType);

        private bool IsDownloadResultTransaction(TransactionType transactionType, DocumentType documentType)
            => transactionType == FssTransactionType.DownloadResult && _reportDownloadResultDocuments.Contains(documentType);

        /// <summary>
        /// Copies the PKCS#7 payload into a temp stream and returns it rewound. On any exception,
        /// it disposes the partly written temp stream, rewinds the input and returns that same
        /// input. The result is therefore either a new stream or the caller's own, and callers tell
        /// which by reference.
        /// </summary>
        private Stream GetUnpackStream(Stream content)
        {
            Stream unpackStream = null;
            try
            {
                unpackStream = _tempManager.CreateStream();
                _ixdeTro.VerifySign.Pkcs7.UnpackSignedFile(content, unpackStream);
                unpackStream.SeekToBeginIfCan();
                return unpackStream;
            }
            catch (Exception)
            {
                unpackStream?.Dispose();
                content.SeekToBeginIfCan();
                return content;
            }
        }

        /// <summary>
        /// Unwraps the content, then tries to open it as an archive. It returns the first entry
        /// named with the exact extension ".htm" (".html" or ".HTM" do not match), or the original
        /// content without a name if there is none. For example, an archive with a.xml and b.htm:
        /// a.xml, the unwrapped stream and the content are disposed, and b.htm is returned.
        /// </summary>
        private async Task<StreamWithName> GetProcessDownloadStreamWithNameAsync(Stream content)
        {
            var unpackStream = GetUnpackStream(content);
            var allStreams = await GetAllStreamsFromZipAsync(unpackStream);
            // The content is rewound because it is the fallback result when no receipt is found.
            content.SeekToBeginIfCan();
            var receipt = allStreams.FirstOrDefault(data => Path.GetExtension(data.Name) == ".htm");

            // Every other entry and the unwrapped stream are released.
            foreach (var other in allStreams)
            {
                // Entries that are the unwrapped stream or the content itself are skipped. That
                // happens when the archive could not be opened and the single fallback entry wraps
                // the input.
                if (other != receipt && other.Stream != null && other.Stream != unpackStream && other.Stream != content)
                    await other.Stream.DisposeAsync();
            }
            if (unpackStream != content)
                await unpackStream.DisposeAsync();

            // Once a receipt is found the original content is not needed. Otherwise the content
            // goes back without a name.
            if (receipt != null)
            {
                await content.DisposeAsync();
                return receipt;
            }

            return new StreamWithName
            {
                Stream = content
            };
        }

        /// <summary>
        /// Opens the stream as an archive and returns all its entries. On any failure, it returns
        /// one nameless entry holding the input stream itself, so callers can still find it by
        /// reference.
        /// </summary>
        private async Task<List<StreamWithName>> GetAllStreamsFromZipAsync(Stream zipArchive)
        {
            try
            {
                var archive = await _archiveFactory.Create(zipArchive, true);
                var unpackFiles = await archive.GetUnpackFilesAsync();

                return unpackFiles;
            }
            catch (Exception)
            {
                return new List<StreamWithName> { new StreamWithName { Name = null, Stream = zipArchive } };
            }
        }

        public async Task<Stream> GetStreamAsync(TransactionType transactionType, IDocumentWithContent document)
        {
            var streamWithName = await GetStreamWithNameAsync(transactionType, document);
            return streamWithName.Stream;
        }

        /// <summary>
        /// Gets the content stream as above. If the check-sign strategy for this document type is
        /// Web or WebWithSoap, it moves the detached result into a new temp stream (SOAP or XML
        /// variant), disposes the previous content and returns the new stream rewound. For other
        /// strategies, or when none is found, the content is returned as is.
        /// </summary>
        async public Task<Stream> GetDetachStreamAsync(TransactionType transactionType, IDocumentWithContent document)
        {
            var content = await GetStreamAsync(transactionType, document);
			Chooser<SignType, ICheckSign> checkSignTypeChooser;

			if (transactionType.TryGetCheckSignStrategy(document.DocumentType, out checkSignTypeChooser) &&
                (checkSignTypeChooser.Type == SignType.WebWithSoap || checkSignTypeChooser.Type == SignType.Web))
            {
                var detachSignedtream = _tempManager.CreateStream();
                if (checkSignTypeChooser.Type == SignType.WebWithSoap)
                {
                    _ixdeTroVerifySign.Soap.DetachSignSoap(content, detachSignedtream);
                }
                else if (checkSignTypeChooser.Type == SignType.Web)
                {
                    _ixdeTroVerifySign.Xml.DetachSignXml(content, detachSignedtream);
                }

                await content.DisposeAsync();
                detachSignedtream.SeekToBeginIfCan();
                content = detachSignedtream;
            }
    
            return content;
        }

        /// <summary>
        /// Wraps a bare stream in a new document of the given type and runs the document-based path
        /// on it.
        /// </summary>
        public async Task<Stream> GetStreamAsync(TransactionType transactionType, DocumentType documentType, Stream content)
        {
            var document = CreateDocumentWithStream(documentType, content);
            var newContent = await GetStreamAsync(transactionType, document);
            // If a different stream came back, the caller's input has been replaced and is
            // released here.
            if(newContent != content || newContent.Length != content.Length)
            {
                await content.DisposeAsync();
            }

            return newContent;
        }

        public async Task<Stream> GetDetachStreamAsync(TransactionType transactionType, DocumentType documentType, Stream content)
        {
            var document = CreateDocumentWithStream(documentType, content);
            var newContent = await GetDetachStreamAsync(transactionType, document);
            if (newContent != content || newContent.Length != content.Length)
            {
                await content.DisposeAsync();
            }

            return newContent;
        }

        public async Task<StreamWithName> GetStreamWithNameAsync(TransactionType transactionType, DocumentType documentType, Stream content)
        {
            var document = CreateDocumentWithStream(documentType, content);
            var contentData = await GetStreamWithNameAsync(transactionType, document);
            if (contentData.Stream != content || contentData.Stream.Length != content.Length)
            {
                await content.DisposeAsync();
            }

            return contentData;
        }

        /// <summary>
        /// Attaches the stream to a factory-made document so the document-based overloads can read
        /// it.
        /// </summary>
        private IDocumentWithContent CreateDocumentWithStream(DocumentType documentType, Stream content)
        {
            var document = _documentFactory.CreateWithContent(documentType);
            document.Content = content;
            return document;
        }
    }
}
