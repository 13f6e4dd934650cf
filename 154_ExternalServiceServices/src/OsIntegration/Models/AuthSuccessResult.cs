/*
 * Holds the token returned by a successful authentication.
 */
namespace ExternalService.Services.OsIntegration.Models
{
  public class AuthSuccessResult
  {
    public string Token { get; set; }
  }
}
