/*
 * Plain holder for a person's SNILS, sick leave number, box name, optional group id and read flag.
 */
namespace Fss.Services.Models;

public class SickLeaveGroup
{
	public string? PersonSnils { get; set; }

	public string? SickLeaveNumber { get; set; }

	public string? BoxName { get; set; }

	public int? GroupId { get; set; }
		
	public bool IsRead { get; set; }
}
