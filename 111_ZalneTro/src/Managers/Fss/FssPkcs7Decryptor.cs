/*
 * Recovers a document's content from its PKCS#7 signature: the first signature marked as PKCS#7 is
 * gunzipped, decrypted into a new temp stream and rewound. Null is returned when the document has
 * no such signature.
 */
using System.IO;
using System.Threading.Tasks;
using Helper.Static.Common.Stream;
using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Temp;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Crypt.DecryptOperations;
using ZalneTro.Abstractions.Enums;

namespace ZalneTro.Managers.Fss
{
	internal class FssPkcs7Decryptor : IFssPkcs7Decryptor
	{
		private readonly ITempManager _tempManager;
		private readonly IIxdeTroDecryptPkcs7 _decrypt;
		private readonly IArchiveUnpackerLite _archiveUnpackerLite;

		public FssPkcs7Decryptor(ITempManager tempManager, IIxdeTro crypto, IArchiveUnpackerLite archiveUnpackerLite)
		{
			_tempManager = tempManager;
			_decrypt = crypto.Decrypt.Pkcs7;
			_archiveUnpackerLite = archiveUnpackerLite;
		}

		public async Task<Stream> ExtractPkcs7Content(IDocumentWithContent document)
		{
			foreach (var ds in document.DigitalSignatures)
			{
				if (!ds.IsPkcs7Sign)
					continue;

				ds.Content.SeekToBeginIfCan();

				// Signature content is always treated as gzip, whatever the document's own archive
				// type. It is rewound first so extraction reads from the start.
				var archStream = await _archiveUnpackerLite.ExtractFromArchive(ds.Content, ArchiveType.Gzip);
				archStream.SeekToBeginIfCan();

				var resultStream = _tempManager.CreateStream();
				_decrypt.Decrypt(archStream, resultStream);
				resultStream.SeekToBeginIfCan();

				return resultStream;
			}

			return null;
		}
	}
}
