using Fss.Services.Interfaces;

#nullable enable

namespace Fss.Services;

using System;
using System.IO;
using System.Threading.Tasks;
using FssXmlDecl.NoticeXml;
using Helper.Static;
using global::ZalneTro.Abstractions.Abstract;
using global::ZalneTro.Abstractions.Xml;

/// <summary>
/// Reads the notice XML and gives its attachment, named after the notice's batch number with the attachment's
/// extension.
/// </summary>
public class FssNoticeContentLoader : IFssNoticeContentLoader
{
	private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;

	public FssNoticeContentLoader(IXmlWithCacheSerializer xmlWithCacheSerializer)
	{
		_xmlWithCacheSerializer = xmlWithCacheSerializer;
	}

	/// <summary>
	/// The notice stream is read and disposed here; the caller gets a new in-memory stream.
	/// </summary>
	public async Task<(string fileName, Stream content)> GetContent(Stream content, DocumentType? documentType = null)
	{
		var notice = _xmlWithCacheSerializer.DeserializeToObject<Notice>(content);
		await content.DisposeAsync();

		if (string.IsNullOrEmpty(notice?.Attachment?.Content))
		{
			throw new InvalidDataException("В извещении нет вложения");
		}

		var ext = ExtentionOfFileStrOperations.CheckExtStrToStartWithDot(notice.Attachment.Ext);
		return (notice.BatchNum.ConcatFileNameWithExtIfNeded(ext), new MemoryStream(Convert.FromBase64String(notice.Attachment.Content)));
	}
}
