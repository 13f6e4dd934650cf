/*
 * JSON view of a related doc flow, holding its id, name, common state and last update time.
 */
using System;
using Common.Interfaces.Enums;
using System.Text.Json.Serialization;

namespace Fss.Services.Models;

public class FssRelatedEdoModel
{
	[JsonPropertyName("id")]
	public long Id { get; set; }
	
	[JsonPropertyName("docFlowName")]
	public string? DocFlowName { get; set; }
	
	[JsonPropertyName("docFlowCommonState")]
	public DocFlowState DocFlowCommonState { get; set; }
	
	[JsonPropertyName("lastUpdateDate")]
	public DateTime LastUpdateDate { get; set; }
}
