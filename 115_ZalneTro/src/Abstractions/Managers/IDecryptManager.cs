using System.Collections.Generic;
using System.IO;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Abstractions.Managers
{
	/// <summary>
	/// Decrypts from a document, from a raw stream, or from a document with explicit certificates.
	/// </summary>
	public interface IDecryptManager
	{
		/// <summary>
		/// Reads the encrypted content from the document itself, not from a separate stream.
		/// </summary>
		Stream Decrypt(TransactionType transactionType, IDocumentWithContent document);

		/// <summary>
		/// Содержимое Stream будет потеряно после расшифровки,
		/// доступ получить можно только через возвращаемый Stream
		/// Базовая обрабочка / отчистка / удаление Stream на ответственности вызывающего кода
		/// </summary>
		Stream Decrypt(TransactionType transactionType, DocumentType documentType, Stream encryptedStream);

		/// <summary>
		/// decryptCerts defaults to null, matching the optional certificate list of
		/// IDecrypt.Decrypt.
		/// </summary>
		Stream DecryptDocument(TransactionType transaction, IDocumentWithContent document
			, IList<X509Certificate2Tx>? decryptCerts = default);
	}
}
