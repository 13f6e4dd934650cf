/*
 * Creates document descriptions of a given document type, either with attached content or without
 * it.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Factories.Container
{
	public interface IDocumentFactory
	{
		IDocumentWithContent CreateWithContent(DocumentType type);
		IDocument Create(DocumentType type);
	}
}
