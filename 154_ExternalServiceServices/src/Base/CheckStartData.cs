/*
 * Holds the state of one started availability check, as built by
 * HttpClientResolver.CheckHttpClient and read when the resolver waits on the check.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace ExternalService.Services.Base
{
  internal class CheckStartData
  {
    /// <summary>
    /// True only when the request was sent; then CheckTask and CheckClient are set, and otherwise
    /// only Exception is.
    /// </summary>
    internal bool StartChecking { get; set; }
    internal Task<HttpResponseMessage> CheckTask { get; set; }
    internal System.Exception Exception { get; set; }
    internal HttpClient CheckClient { get; set; }

    /// <summary>
    /// Указывает какой тип клиента был использован.
    /// </summary>
    internal ClientType ClientType { get; set; }
  }
}
