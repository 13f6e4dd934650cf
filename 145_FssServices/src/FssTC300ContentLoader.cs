/*
 * Unpacks a file carried inside an XML document. The whole input stream is parsed, and the first
 * element whose local name is attachment is found at any depth. The text of its content, name and
 * ext descendants is then read. GetContent disposes the input stream, decodes the content from
 * Base64 into a new MemoryStream and builds a file name from name and ext with a random prefix.
 * IsSupported separately reports whether a notification document type belongs to the fixed list
 * this loader is meant for.
 */
using Fss.Services.Interfaces;

#nullable enable

namespace Fss.Services;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using EdoHandler.MessageHandler.Models.Fss.FssXmlDecl.TC300;
using global::ZalneTro.Abstractions.Abstract;
using NotificationDocumentType = global::ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType;

public class FssTC300ContentLoader: IFssTC300ContentLoader
{
	/// <summary>
	/// Fourteen notification document types. IsSupported compares against them using the type's own
	/// equality, and their order does not matter.
	/// </summary>
	private readonly DocumentType[] _tc300Documents =
	[
		NotificationDocumentType.SettlementsCertificate,
		
		NotificationDocumentType.ActDeskAudit,
		NotificationDocumentType.DecisionBringingResponsibilityDeskAudit,
		NotificationDocumentType.RefusalBringingResponsibilityDeskAudit,
		NotificationDocumentType.RequirementDocumentsDeskAudit,
		NotificationDocumentType.DecisionReimbursementDeskAudit,
		
		NotificationDocumentType.ActOnSiteInspection,
		NotificationDocumentType.DecisionBringingResponsibilityOnSiteInspection, 
		NotificationDocumentType.RefusalBringingResponsibilityOnSiteInspection,
		NotificationDocumentType.RequirementDocumentsOnSiteInspection,
		NotificationDocumentType.DecisionReimbursementOnSiteInspection,
		
		NotificationDocumentType.ClaimPaymentArrears,
		NotificationDocumentType.DecisionPunishment,
		NotificationDocumentType.ClaimReimbursement,
	];
	
	public async Task<(string fileName, Stream content)> GetContent(Stream content, DocumentType documentType = null!)
	{
		#region get info about attachment

		// Parsing reads the input to the end, so the stream can be disposed right after. The
		// caller's stream is closed by this method and must not be used again.
		var attachmentInfo = GetAttachmentInfo(content);
		// close stream
		await content.DisposeAsync();

		#endregion
		
		#region preparing result
		
		// get attachment content stream
		Stream stream = new MemoryStream(System.Convert.FromBase64String(attachmentInfo.Content));

		// get file name with extension
		bool hasExt = !string.IsNullOrEmpty(attachmentInfo.Ext) && attachmentInfo.Ext.Length <= 5;
		// An extension is kept only if it is present and at most five characters long. A dot is
		// added unless it already starts with one. For name "act", ext "pdf" and ".pdf" both give
		// "act.pdf", while "sqlite3" is dropped and gives "act".
		string dot = hasExt && attachmentInfo.Ext.StartsWith(".") ? "" : "."; 
		string fileName = attachmentInfo.Name;
		if (hasExt)
			fileName += dot + attachmentInfo.Ext;
		
		// The N format gives 32 hex digits without hyphens, followed here by a hyphen and the
		// name, so attachments with the same name still get distinct file names.
		return ($"{Guid.NewGuid():N}-{fileName}", stream);
		#endregion
	}
	
	public bool IsSupported(DocumentType documentType)
	{
		return _tc300Documents.Contains(documentType);
	}

	private TC300Attachment? GetAttachmentInfo(Stream content)
	{
		var tc300Doc = XDocument.Load(content);
		
		// Matching on the local name ignores any XML namespace, and Descendants searches every
		// depth, taking the first match in document order.
		var attachmentRoot = GetDescendantsByLocalName(tc300Doc.Root!, "attachment").FirstOrDefault();
		
		if (attachmentRoot is null)
			return null;

		// A missing child element yields null here rather than an error.
		var contentTxt = GetDescendantsByLocalName(attachmentRoot, "content").FirstOrDefault()?.Value;
		
		var name = GetDescendantsByLocalName(attachmentRoot, "name").FirstOrDefault()?.Value;
		
		var ext = GetDescendantsByLocalName(attachmentRoot, "ext").FirstOrDefault()?.Value;

		return new TC300Attachment
		{
			Content = contentTxt,
			Name = name,
			Ext = ext
		};
	}

	IEnumerable<XElement> GetDescendantsByLocalName(XElement parentElement, string localName)
	{
		return parentElement
			.Descendants() // get all descendants of parent element
			.Where(descendant => descendant.Name.LocalName == localName);
	}
}
