/*
 * Carries what HttpClientResolver.WaitFirstTaskOfList learned from the first check to finish.
 */
using System.Net.Http;

namespace ExternalService.Services.Base
{
  internal class CheckTaskResult
  {
    internal bool IsTaskComplete { get; set; }
    
    internal InfoAboutCheckResult ResOfCheck { get; set; }

    internal HttpClient CheckClient  { get; set; }
  }
}
