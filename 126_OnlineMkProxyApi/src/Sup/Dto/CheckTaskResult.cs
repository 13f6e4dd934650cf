/*
 * Describes the test request that finished first: its client, whether it succeeded, and the check
 * details.
 */
using System.Net.Http;

namespace OnlineMkProxy.Api.Sup.Dto
{
    internal class CheckTaskResult
    {
        internal bool IsTaskComplete { get; set; }
        internal InfoAboutCheckResult ResOfCheck { get; set; }
        internal HttpClient CheckClient { get; set; }
    }
}
