/*
 * Content loader that can also report whether a given document type is supported.
 */
using ZalneTro.Abstractions.Abstract;

#nullable enable

namespace Fss.Services.Interfaces;


public interface IFssTC300ContentLoader : IFssContentLoader
{
	bool IsSupported(DocumentType documentType);
}
