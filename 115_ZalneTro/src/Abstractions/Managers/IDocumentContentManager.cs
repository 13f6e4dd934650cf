/*
 * Produces document content as streams. The two getters that take a transaction are marked
 * obsolete, so new code should use the unpack methods, which take only the document, to get its
 * content.
 */
using System.IO;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Managers
{
	public interface IDocumentContentManager
	{
		[System.Obsolete("Устаревает и не поддерживается")]
		Task<Stream> GetDocumentContent(TransactionType transaction, IDocumentWithContent document);

		[System.Obsolete("Устаревает и не поддерживается")]
		Task<Stream> GetDocumentContentInNewStream(TransactionType transaction, IDocumentWithContent document);

		Task<Stream> UnpackDocument(IDocumentWithContent document);
		Task<Stream> UnpackDocumentNewStream(IDocumentWithContent document);
	}
}
