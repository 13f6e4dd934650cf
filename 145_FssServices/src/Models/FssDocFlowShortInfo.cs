/*
 * Short description of an FSS doc flow that extends the shared short info with register, deadline,
 * sick-leave, person, related doc flow and requirement fields, all under explicit JSON names.
 */
using System;
using System.Collections.Generic;
using Services.Shared.Models;
using System.Text.Json.Serialization;

namespace Fss.Services.Models;

public class FssDocFlowShortInfo : DocFlowShortInfo
{
	[JsonPropertyName("reestr")]
	public string? Reestr { get; set; }

	[JsonPropertyName("answerTill")]
	public DateTime? AnswerTill { get; set; }

	[JsonPropertyName("rns")]
	public string? Rns { get; set; }

	[JsonPropertyName("sickLeave")]
	public string? SickLeave { get; set; }

	[JsonPropertyName("person")]
	public FssPerson Person { get; set; }

	[JsonPropertyName("snils")]
	public string? Snils { get; set; }

	[JsonPropertyName("reestrNumber")]
	public string? ReestrNumber { get; set; }

	/// <summary>
	/// Nullable, so a missing action can be told apart from zero.
	/// </summary>
	[JsonPropertyName("sickLeaveAction")]
	public int? SickLeaveAction { get; set; }
    
	/// <summary>
	/// Both the sequence and each of its elements may be null, so consumers have to check every
	/// entry.
	/// </summary>
	[JsonPropertyName("relatedEdo")]
	public IEnumerable<FssRelatedEdoModel?>? RelatedEdo { get; set; }
    
	[JsonPropertyName("needReadingConfirmation")]
	public bool NeedReadingConfirmation { get; set; }
		
	[JsonPropertyName("uuidRequest")]
	public string? UuidRequest { get; set; }
		
	[JsonPropertyName("idRequirement")]
	public string? IdRequirement { get; set; }
}
