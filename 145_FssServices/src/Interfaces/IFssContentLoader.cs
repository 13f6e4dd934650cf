/*
 * Contract for turning an input stream into a file name and content stream, optionally guided by a
 * document type.
 */
using ZalneTro.Abstractions.Abstract;

#nullable enable

namespace Fss.Services.Interfaces;

using System.IO;
using System.Threading.Tasks;

public interface IFssContentLoader
{
	Task<(string fileName, Stream content)> GetContent(Stream content, DocumentType? documentType = null);
}
