/*
 * List item for an FSS doc flow that extends the shared item with FSS fields. Each property
 * carries an explicit camelCase JSON name for System.Text.Json, so renaming a property leaves the
 * wire format unchanged, but editing an attribute changes it.
 */
using System;
using Common.Interfaces.Enums;
using Services.Shared.Models;
using System.Text.Json.Serialization;

namespace Fss.Services.Models;

public class FssDocFlowItem : DocFlowItem
{
	[JsonPropertyName("docFlowType")]
	public int DocFlowType { get; set; }

	[JsonPropertyName("mainDocumentType")]
	public int MainDocumentType { get; set; }

	[JsonPropertyName("rns")]
	public string? Rns { get; set; }

	[JsonPropertyName("sickLeave")]
	public string? SickLeave { get; set; }

	[JsonPropertyName("person")]
	public FssPerson Person { get; set; }

	[JsonPropertyName("snils")]
	public string? Snils { get; set; }

	[JsonPropertyName("lastUpdateDate")]
	public DateTime LastUpdateDate { get; set; }

	/// <summary>
	/// A plain int here, so an unset value serializes as 0, unlike the nullable SickLeaveAction in
	/// the short info model.
	/// </summary>
	[JsonPropertyName("sickLeaveAction")]
	public int SickLeaveAction { get; set; }

	[JsonPropertyName("reestr")]
	public string? Reestr { get; set; }

	[JsonPropertyName("answerTill")]
	public DateTime? AnswerTill { get; set; }
	
	/// <summary>
	/// A visible state and a free-text state description are carried side by side, and either may
	/// be null.
	/// </summary>
	[JsonPropertyName("docFlowVisibleState")]
	public DocFlowVisibleState? DocFlowVisibleState { get; set; }
		
	[JsonPropertyName("docFlowStateDescription")]
	public string? DocFlowStateDescription { get; set; }

	[JsonPropertyName("groupGuid")]
	public string? GroupGuid { get; set; }
}
