/*
 * Prepares a container's documents for sending. It builds document objects over files on disk,
 * adds a generated description document when the transaction supports one, signs each document and
 * then packs and encrypts them. CreateDocument opens the file and hands the stream to the dispose
 * manager. SignDocumentsAsync picks a sign strategy for each document type from the transaction
 * type. PackAndEncryptAsync orders the steps by department: non-FSS documents are compressed and
 * then encrypted. FSS documents are unpacked if compressed, may get an extra PKCS#7-encrypted
 * archive as a signature entry, and are then encrypted and compressed again. IsDocCompress is kept
 * in step by packing and unpacking, so a document already marked compressed is not compressed
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Exceptions;
using EdoHandler.MessageHandler.Interface.Factories.Preparer;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.Regulations.Extensions;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using OnlineMK.Models.Out.Dict;
using Helper.Static.Common.Stream;
using ZalneTro.Abstractions;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Abstractions.Strategy.Encrypt;
using ZalneTro.Abstractions.Strategy.Sign;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Helpers.Abstractions.Choosers;
using ZalneTro.PackageDescription;
using IxdeTro.Interface.Base;

namespace EdoHandler.MessageHandler.Preparer.DocumentsProcessor
{
	/// <summary>
	/// Препаратор документов
	/// </summary>
	internal class DocumentPreparer : IDocumentPreparer
	{
		private readonly IDocumentDescriptionGeneratorAdapter _descriptionGeneratorAdapter;
		/// <summary>
		/// Streams opened by CreateDocument are added to its Disposables list rather than closed
		/// here.
		/// </summary>
		private readonly IDisposeManager _disposeManager;
		private readonly IDocumentFactory _documentFactory;
		private readonly ILogger<DocumentPreparer> _logger;
		private readonly IRequestFactory _requestFactory;
		private readonly ISignFactory _signFactory;
		private readonly IArchiveFactory _archiveFactory;
		private readonly ITempManager _tempManager;
		private readonly IArchiveUnpackerLite _archManagerLite;
		/// <summary>
		/// Passed to TryGetEncryptStrategy so it can build encryption strategy instances.
		/// </summary>
		private readonly IServiceProvider _provider;
		/// <summary>
		/// Used here only for the PKCS#7 encryption of FSS documents.
		/// </summary>
		private readonly IIxdeTro _ixdeTro;

		public DocumentPreparer(IDocumentFactory docFactory, ISignFactory signFactory,
			IRequestFactory requestFactory, IDisposeManager disposeManager,
			IDocumentDescriptionGeneratorAdapter descriptionGeneratorAdapter, ILogger<DocumentPreparer> logger,
			ITempManager tempManager, IArchiveFactory archiveFactory, IArchiveUnpackerLite archManagerLite,
			IServiceProvider provider, IIxdeTro ixdeTro,IFssMessageProcessor fssMessageProcessor)
		{
			_documentFactory = docFactory;
			_signFactory = signFactory;
			_requestFactory = requestFactory;
			_disposeManager = disposeManager;
			_descriptionGeneratorAdapter = descriptionGeneratorAdapter;
			_logger = logger;
			_tempManager = tempManager;
			_archiveFactory = archiveFactory;
			_archManagerLite = archManagerLite;
			_provider = provider;
			_ixdeTro = ixdeTro;
		}

		/// <summary>
		/// Throws ArgumentException when the original file name is empty and
		/// DocumentPreparerException when nothing exists at FilePath, before any stream is opened.
		/// </summary>
		public IDocumentWithContent CreateDocument(IRegulationDocumentInfo docInfo)
		{
			var document = _documentFactory.CreateWithContent(docInfo.Type);
			var fileInfo = docInfo.Info;

			if (string.IsNullOrEmpty(fileInfo.OriginalFileName))
			{
				throw new ArgumentException("Отсутствует оригинальное имя файла", nameof(fileInfo.OriginalFileName));
			}

			if (!File.Exists(fileInfo.FilePath))
			{
				throw new DocumentPreparerException("Файла по пути " + fileInfo.FilePath + " не существует!");
			}

			// The file is opened read-write and stays open as the document content.
			document.Content =
				File.Open(fileInfo.FilePath, FileMode.Open, FileAccess.ReadWrite);
			_disposeManager.Disposables.Add(document.Content);
			// The content type comes from the original file name's extension, not from FilePath.
			document.ContentType =
				DetectContentTypeByExt(DocumentTypeExtension.GetDocFlowType(docInfo.Type), fileInfo.OriginalFileName);
			// A 32-character hex id with no hyphens, also used as the entry name when PackDocument
			// zips the content.
			document.IdDoc = Guid.NewGuid().ToString("N");
			document.OriginalFileName = fileInfo.OriginalFileName;
			_logger.LogTrace(
				$"Создали документ для {document.OriginalFileName} типа {document.DocumentType}");
			return document;
		}

		/// <summary>
		/// A NotSupportedException from either adapter call is logged as a warning and swallowed.
		/// If the second call throws, the description added by the first stays in the container.
		/// </summary>
		public async Task AddReadyDescDocIfNeed(IContainer container, Dictionary mainDocDict, DirectionInfo directionInfo)
		{
			var transType = container.Package.TransactionType;
			try
			{
				var descFileInfo = await _descriptionGeneratorAdapter.GenerateDescFileInfo(container, mainDocDict);
				container.Documents.Add(descFileInfo);

				await _descriptionGeneratorAdapter
					.AddSecondDescriptionDocPfRSocFundOnlyNeedRefactoring(container, mainDocDict, directionInfo);
				_logger.LogTrace($"Создали и подписали документ описание для транзакции {transType}");
			}
			catch (NotSupportedException e)
			{
				_logger.LogWarning(e,$"Транзакция {transType}, видимо, не поддерживает документ описание!");
			}
		}

		public async Task PackAndEncryptAsync(TransactionType transactionType,
			IList<IDocumentWithContent> documents, DirectionInfo directionInfo)
		{
			foreach (var document in documents)
			{
				// Non-FSS documents are compressed first, so encryption works on the compressed
				// bytes.
				if (document.DocumentType.GetDepartmentType() != ZalneTro.Departments.DepartmentType.Fss)
				{
					await PackDocument(document);
					await EncryptDocument(transactionType, document, directionInfo);
					continue;
				}

				// FSS content that arrives compressed is extracted first, so the PKCS#7 copy and
				// the encryption both read the plain content.
				if (document.IsDocCompress)
				{
					await UnpackDocumentAsync(document);
				}

				// The PKCS#7 archive is built before EncryptDocument runs, while Content is still
				// unencrypted.
				if (transactionType.TryGetEncryptStrategy(document.DocumentType, out var encryptStrategy) &&
				    encryptStrategy.Type is EncryptionType.Pkcs7AttachedHash or EncryptionType.Pkcs7Crosscrypto)
				{
					await AddPkcs7EncryptedFileAsync(document, transactionType, directionInfo);
				}

				// Unpacking cleared IsDocCompress, so PackDocument compresses the encrypted
				// content unless the archive type is None.
				await EncryptDocument(transactionType, document, directionInfo);
				await PackDocument(document);
			}
		}

		/// <summary>
		/// Appends a PKCS#7-encrypted, archived copy of the content as a signature entry marked
		/// IsPkcs7Sign; document.Content itself is not replaced.
		/// </summary>
		private async Task AddPkcs7EncryptedFileAsync(IDocumentWithContent document, TransactionType transactionType,
			DirectionInfo directionInfo)
		{
			var encryptStream = await GetPkcs7EncryptedStreamAsync(document, transactionType, directionInfo);
			var archiveStream = await GetCompressedStreamAsync(encryptStream);
			var encryptFile = new DigitalSignatureWithContent
			{
				Content = archiveStream, IsPkcs7Sign = true
			};
			document.DigitalSignatures.Add(encryptFile);
		}

		private async Task<Stream> GetPkcs7EncryptedStreamAsync(IDocumentWithContent document,
			TransactionType transactionType, DirectionInfo directionInfo)
		{
			var encryptStream = _tempManager.CreateStream();
			// Content is rewound before and after encryption so it is read from the start here and
			// by later steps.
			document.Content.SeekToBeginIfCan();

			// Certificates come from an encryption request built from the transaction's department
			// and doc flow.
			_ixdeTro.Encrypt.Pkcs7
				.Encrypt(document.Content, encryptStream,
					await CreateEncryptCertRequest(transactionType, directionInfo)
						.GetCertificates());
			document.Content.SeekToBeginIfCan();
			encryptStream.SeekToBeginIfCan();
			return encryptStream;
		}

		/// <summary>
		/// Writes an archive with a single entry named by a new hyphenated GUID and returns it
		/// rewound to position 0. The archive manager is disposed even when loading or saving
		/// fails.
		/// </summary>
		private async Task<Stream> GetCompressedStreamAsync(Stream encryptStream)
		{
			var manager = await _archiveFactory.Create();
			try
			{
				await manager.LoadTo(Guid.NewGuid().ToString(), encryptStream);
				encryptStream.SeekToBeginIfCan();
				var archiveStream = _tempManager.CreateStream();
				await manager.SaveArchiveToStream(archiveStream);
				archiveStream.SeekToBeginIfCan();

				return archiveStream;
			}
			finally
			{
				if (manager != null)
				{
					await manager.DisposeAsync();
				}
			}
		}

		/// <summary>
		/// Replaces content with the stream extracted according to the type's ArchiveType and
		/// clears IsDocCompress so it can be compressed again later.
		/// </summary>
		private async Task UnpackDocumentAsync(IDocumentWithContent document)
		{
			document.Content =
				await _archManagerLite.ExtractFromArchive(document.Content, document.DocumentType.ArchiveType);
			document.Content.SeekToBeginIfCan();
			document.IsDocCompress = false;
		}

		/// <summary>
		/// Documents already compressed, with ArchiveType None or with no content, are skipped by
		/// PackDocument.
		/// </summary>
		public async Task PackDocumentsAsync(IList<IDocumentWithContent> documents)
		{
			foreach (var document in documents)
			{
				await PackDocument(document);
			}
		}

		/// <summary>
		/// Documents with no sign strategy entry, or with NoneSign, are left unsigned. A null
		/// strategy or a false result throws, stopping the loop with earlier documents already
		/// signed.
		/// </summary>
		public async Task SignDocumentsAsync(IContainer container, DirectionInfo directionInfo, Dictionary mkDictionary)
		{
			var documents = container.Documents;
			var transType = container.Package.TransactionType;
			var signerRole = GetSignerRole(container.Package);

			foreach (var document in documents)
			{
				if (transType.TryGetSignStrategy(document.DocumentType, out var strategy))
				{
					if (strategy.Type != SignType.NoneSign)
					{
						var signStrategy = GetSignStrategy(strategy, container.Package.DocFlowType, directionInfo,
							mkDictionary);
						if (signStrategy is null || !await signStrategy.Sign(transType, document))
						{
							throw new DocumentPreparerException(
								$"Ошибка при подписи документа {document.GetDocumentName()}!");
						}

						// Every signature entry gets the role, including entries present before
						// this call.
						foreach (var ds in document.DigitalSignatures)
						{
							ds.SignerRole = signerRole;
						}
					}
				}
			}
		}

		/// <summary>
		/// PFR doc flows always get the fixed role "руководитель"; all others take the sender's
		/// type.
		/// </summary>
		private string GetSignerRole(IPackage package)
		{
			if (package.DocFlowType.GetDepartmentType().Equals(ZalneTro.Departments.DepartmentType.Pfr))
			{
				return "руководитель";
			}

			return package.Sender.Type;
		}

		/// <summary>
		/// PfrMchdSign uses a SOAP certificate request built from the dictionary and doc flow;
		/// every other type uses a plain request for the department. Any exception becomes a null
		/// result, which SignDocumentsAsync reports as a signing error for that document.
		/// </summary>
		private ISign GetSignStrategy(Chooser<SignType, ISign> strategy, DocFlowType docFlowType,
			DirectionInfo directionInfo, Dictionary mkDictionary)
		{
			try
			{
				ISign signStrategy = null;
				if (strategy.Type == SignType.PfrMchdSign)
				{
					var certificateRequest =
						CreateSoapSignCertRequest(directionInfo, mkDictionary, docFlowType);
					signStrategy = CreateSignStrategy(strategy, certificateRequest);
				}
				else
				{
					var certificateRequest =
						CreateSignCertRequest(docFlowType.GetDepartmentType(), directionInfo);
					signStrategy = CreateSignStrategy(strategy, certificateRequest);
				}

				return signStrategy;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Zip puts the content into an archive whose single entry is named IdDoc; every other
		/// archive type is gzip-compressed. Content is replaced by a new temp stream in both
		/// branches.
		/// </summary>
		private async Task PackDocument(IDocumentWithContent document)
		{
			if (document.IsDocCompress || document.DocumentType.ArchiveType == ArchiveType.None ||
			    document.Content == null)
			{
				return;
			}

			if (document.DocumentType.ArchiveType == ArchiveType.Zip)
			{
				var manager = await _archiveFactory.Create();
				try
				{
					await manager.LoadTo(document.IdDoc, document.Content);
					document.Content = _tempManager.CreateStream();
					await manager.SaveArchiveToStream(document.Content);
				}
				finally
				{
					if (manager != null)
					{
						await manager.DisposeAsync();
					}
				}
			}
			else
			{
				// Gzip output goes to an intermediate stream, is rewound and is copied into a
				// fresh temp stream that becomes the content.
				var streamPack = _tempManager.CreateStream();
				await _archiveFactory.GzipCompress(document.Content, streamPack);
				streamPack.SeekToBeginIfCan();
				document.Content = _tempManager.CreateStream();
				await streamPack.CopyToAsync(document.Content);
			}

			// Marks the document so later PackDocument calls leave it alone.
			document.IsDocCompress = true;
		}

		/// <summary>
		/// With no strategy, either none configured or NoneEncrypt, the document is left as is and
		/// IsDocEncrypted is not touched; a false result throws.
		/// </summary>
		private async Task EncryptDocument(TransactionType transactionType, IDocumentWithContent document,
			DirectionInfo directionInfo)
		{
			var encStrategy =
				GetEncryptStrategy(transactionType, document.DocumentType, directionInfo);

			if (encStrategy != null)
			{
				if (!await encStrategy.Encrypt(document))
				{
					throw new DocumentPreparerException(
						$"Ошибка при шифровании документа {document.GetDocumentName()}!");
				}

				document.IsDocEncrypted = true;
			}
		}

		private ISign CreateSignStrategy<TSignCertificateRequest>(Chooser<SignType, ISign> strategy,
			TSignCertificateRequest certificateRequest
		)
			where TSignCertificateRequest : class
		{
			if (strategy.Type == SignType.NoneSign)
			{
				return null;
			}

			return _signFactory.Create(strategy, certificateRequest);
		}

		/// <summary>
		/// The first TryGetEncryptStrategy only checks the configured type. The second overload
		/// builds the instance with the service provider and certificate request. Any failure is
		/// logged and rethrown as DocumentPreparerException.
		/// </summary>
		private IEncrypt GetEncryptStrategy(TransactionType transactionType,
			DocumentType docType, DirectionInfo directionInfo)
		{
			try
			{
				if (!transactionType.TryGetEncryptStrategy(docType, out var strategy) ||
				    strategy.Type == EncryptionType.NoneEncrypt)
				{
					return null;
				}

				var encryptCertificateRequest = CreateEncryptCertRequest(transactionType, directionInfo);
				transactionType.TryGetEncryptStrategy(docType, _provider, encryptCertificateRequest,
					out var encStrategy);

				return encStrategy;
			}
			catch (Exception e)
			{
				_logger.LogError(e, $"Ошибка при получении стратегии шифрования для документа типа {docType}!");
				throw new DocumentPreparerException(
					$"Ошибка при получении стратегии шифрования для документа типа {docType}!");
			}
		}

		private ISignCertificateRequest CreateSignCertRequest(DepartmentType depart,
			DirectionInfo directionInfo)
		{
			return _requestFactory.CreateSignCertRequest(depart, directionInfo);
		}

		private ISoapSignCertificateRequest CreateSoapSignCertRequest(DirectionInfo directionInfo, Dictionary mkDictionary,
			DocFlowType docFlowType)
		{
			return _requestFactory.CreateSoapSignCertRequest(mkDictionary, directionInfo, docFlowType);
		}

		/// <summary>
		/// The encryption request uses the transaction type's department and doc flow, not the
		/// document's.
		/// </summary>
		private IEncryptCertificateRequest CreateEncryptCertRequest(TransactionType transactionType,
			DirectionInfo directionInfo)
		{
			return _requestFactory.CreateEncryptCertRequest(transactionType.GetDepartmentType(),
				directionInfo, transactionType.GetDocFlowType());
		}

		/// <summary>
		/// The switch is case-sensitive. "form.xml" under FSS SickLeave gives "SOAP_XML" and
		/// "form.xml" under other flows gives "xml". "note.txt" gives "plain1251", "scan.pdf" gives
		/// "pdf", "A.XML" gives "XML" and a name without an extension gives "unknown".
		/// </summary>
		private string DetectContentTypeByExt(DocFlowType docFlowType, string filename)
		{
			var ext = Path.GetExtension(filename);
			if (string.IsNullOrEmpty(ext))
			{
				return "unknown";
			}

			switch (ext)
			{
				case ".xml":
					if (docFlowType != ZalneTro.Departments.FSS.DocFlow.DocFlowType.ConfirmationOfTheMainEconomicActivity &&
					    docFlowType != ZalneTro.Departments.FSS.DocFlow.DocFlowType.RequestSickLeave &&
					    docFlowType != ZalneTro.Departments.FSS.DocFlow.DocFlowType.SickLeave &&
					    docFlowType != ZalneTro.Departments.FSS.DocFlow.DocFlowType.Subscription)
					{
						return "xml";
					}

					return "SOAP_XML";
				case ".txt":
					return "plain1251";
				default:
					return ext.Trim('.');
			}
		}
	}
}
