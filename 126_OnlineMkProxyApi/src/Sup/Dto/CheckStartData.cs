/*
 * Carries the result of starting one test request: its pending task, its client and route type, or
 * why it could not start.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace OnlineMkProxy.Api.Sup.Dto
{
    internal class CheckStartData
    {
        internal bool StartChecking { get; set; }
        internal Task<HttpResponseMessage> CheckTask { get; set; }
        internal Exception Exception { get; set;}
        internal ClientType ClientType { get; set; }
        internal HttpClient CheckClient { get; set; }
    }
}
