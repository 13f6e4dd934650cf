/*
 * Wraps the Attributes of a GetAttributesResult response.
 */
namespace ExternalService.Services.OsIntegration.Models
{
  public class Data
  {
    public Attributes Attributes { get; set; }
  }
}
