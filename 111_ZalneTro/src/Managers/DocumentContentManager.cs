/*
 * Turns a stored document's content back into its plain form. Documents of departments other than
 * Fss are decrypted first and then extracted from their archive. Fss documents go the other way,
 * extracted first and then decrypted, and outbound Fss6Layer or Fss4Layer encrypted ones are read
 * from a PKCS#7 signature when one exists. Each step runs only when the document's encrypted or
 * compressed flag is set; otherwise the input stream passes through unchanged. Streams are rewound
 * after each step so the same content can be read again by the next step or by the caller.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Helper.Static.Common.Stream;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Managers.Fss;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Crypt.DecryptOperations;

namespace ZalneTro.Managers
{
	internal class DocumentContentManager : IDocumentContentManager
	{
		private readonly IArchiveUnpackerLite _archManagerLite;
		private readonly ITempManager _tempManager;
		private readonly IDecryptManager _decryptManager;
		private readonly IServiceProvider _serviceProvider;
		private readonly IIxdeTroDecryptPkcs7 _ixdeTroDecryptPkcs7;

		public DocumentContentManager(
			IArchiveUnpackerLite archManagerLite,
			ITempManager tempManager,
			IDecryptManager decryptManager,
			IServiceProvider serviceProvider,
			IIxdeTro ixdeTro)
		{
			_archManagerLite = archManagerLite;
			_tempManager = tempManager;
			_decryptManager = decryptManager;
			_serviceProvider = serviceProvider;
			_ixdeTroDecryptPkcs7 = ixdeTro.Decrypt.Pkcs7;
		}

		public async Task<Stream> GetDocumentContent(TransactionType transaction,
			IDocumentWithContent document)
		{
			// Content is required; a null stream is reported as ArgumentNullException before any
			// step runs.
			if (document.Content == null)
			{
				throw new ArgumentNullException(nameof(document.Content), "Контент документа отсутствует!");
			}

			document.Content.SeekToBeginIfCan();

			if (document.DocumentType.GetDepartmentType() != Departments.DepartmentType.Fss)
			{
				return await DecryptDecompressStream(transaction, document);
			}

			return await DecompressDecryptStream(transaction, document);
		}

		private async Task<Stream> DecompressDecryptStream(TransactionType transaction, IDocumentWithContent document)
		{
			document.Content.SeekToBeginIfCan();

			// All four conditions must hold: an outbound transaction, an encryption strategy for
			// this document type, one of the two Fss layer types, and the encrypted flag. If no
			// PKCS#7 signature yields a stream, the ordinary decompress-then-decrypt path below is
			// used.
			if (transaction.IsOut &&
				transaction.TryGetEncryptStrategy(document.DocumentType, out var encryptStrategy) &&
				(encryptStrategy.Type == EncryptionType.Fss6Layer || encryptStrategy.Type == EncryptionType.Fss4Layer) &&
				document.IsDocEncrypted)
			{
				// зашифрованный pkcs7 поток в плоской структуре
				var pkcs7Stream = await GetDigitalSignatureStreamAsync(document.DigitalSignatures);

				if (pkcs7Stream != null)
				{
					return pkcs7Stream;
				}
			}

			document.Content.SeekToBeginIfCan();
			var decompressStream = await DecompressStreamAsync(document, document.Content);
			return Decrypt(transaction, document, decompressStream);
		}

		private async Task<Stream> GetDigitalSignatureStreamAsync(
			System.Collections.Generic.IList<IDigitalSignatureWithContent> digitalSignatures)
		{
			// Only the first signature marked as PKCS#7 is used: its content is gunzipped,
			// decrypted into a new temp stream and rewound. A null result means no such signature
			// was found.
			foreach (var ds in digitalSignatures)
			{
				if (!ds.IsPkcs7Sign)
					continue;

				ds.Content.SeekToBeginIfCan();

				var archStream = await _archManagerLite.ExtractFromArchive(ds.Content, ArchiveType.Gzip);
				archStream.SeekToBeginIfCan();

				var resultStream = _tempManager.CreateStream();
				_ixdeTroDecryptPkcs7.Decrypt(archStream, resultStream);
				resultStream.SeekToBeginIfCan();

				return resultStream;
			}

			return null;
		}

		private async Task<Stream> DecryptDecompressStream(TransactionType transaction, IDocumentWithContent document)
		{
			document.Content.SeekToBeginIfCan();
			var decrypted = Decrypt(transaction, document);
			decrypted.SeekToBeginIfCan();
			return await DecompressStreamAsync(document, decrypted);
		}

		private Stream Decrypt(TransactionType transaction, IDocumentWithContent document)
		{
			return Decrypt(transaction, document, document.Content);
		}

		private Stream Decrypt(TransactionType transaction, IDocumentWithContent document, Stream encrypted)
		{
			Stream result;
			if (document.IsDocEncrypted)
			{
				// Both the result and the encrypted input are rewound, so callers reading either
				// one start at position zero.
				result = _decryptManager.Decrypt(transaction, document.DocumentType, encrypted);
				result.SeekToBeginIfCan();
				encrypted.SeekToBeginIfCan();
			}
			else
			{
				result = encrypted;
			}

			return result;
		}

		private async Task<Stream> DecompressStreamAsync(IDocumentWithContent document, Stream compressStream)
		{
			Stream result;
			if (document.IsDocCompress)
			{
				result = await _archManagerLite.ExtractFromArchive(compressStream, document.DocumentType.ArchiveType);
				result.SeekToBeginIfCan();
				compressStream.SeekToBeginIfCan();
			}
			else
			{
				result = compressStream;
			}

			return result;
		}

		public async Task<Stream> GetDocumentContentInNewStream(TransactionType transaction,
			IDocumentWithContent document)
		{
			Stream documentContentStream = await GetDocumentContent(transaction, document);

			// Unless both flags are set, the result may be document.Content itself (when neither
			// flag is set), so it is copied into a separate temp stream, and the source is rewound
			// after the copy.
			if (document.IsDocEncrypted && document.IsDocCompress) //в этом случае будет просто ссылка и будет работать seek to begin
			{
				return documentContentStream;
			}

			//в остальных случаях нужно создать новый поток, чтобы работал seek
			Stream newStream = _tempManager.CreateStream();
			await documentContentStream.CopyToAsync(newStream);
			documentContentStream.SeekToBeginIfCan();
			newStream.SeekToBeginIfCan();
			return newStream;
		}

		public async Task<Stream> UnpackDocument(IDocumentWithContent document)
		{
			Stream result;
			if (document.IsDocCompress)
			{
				result = await _archManagerLite.ExtractFromArchive(document.Content,
					document.DocumentType.ArchiveType);
				result.SeekToBeginIfCan();
				document.Content.SeekToBeginIfCan();
			}
			else
			{
				result = document.Content;
			}

			return result;
		}

		public async Task<Stream> UnpackDocumentNewStream(IDocumentWithContent document)
		{
			Stream unpackedStream = await UnpackDocument(document);
			// An extracted stream is already separate from document.Content. Otherwise the content
			// is copied into a temp stream, so reading the copy leaves the document's own stream
			// position untouched.
			if (document.IsDocCompress)
			{
				//не нужно создавать поток
				return unpackedStream;
			}

			Stream result = _tempManager.CreateStream();
			unpackedStream.SeekToBeginIfCan();
			await unpackedStream.CopyToAsync(result);
			unpackedStream.SeekToBeginIfCan();
			result.SeekToBeginIfCan();

			return result;
		}
	}
}
