/*
 * Attribute query response: the data and its success flag.
 */
namespace ExternalService.Services.OsIntegration.Models
{
  public class GetAttributesResult
  {
    public Data Data { get; set; }
    public bool Success { get; set; }
  }
}
