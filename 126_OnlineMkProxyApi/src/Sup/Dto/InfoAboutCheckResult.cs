/*
 * Result of one finished test request: a success flag, the caught exception and the task's Id.
 */
using System;

namespace OnlineMkProxy.Api.Sup.Dto
{
    internal class InfoAboutCheckResult
    {
        internal bool IsCompletedCheckStatus { get; set; }
        internal Exception Exception { get; set; }
        internal int TaskId { get; set; }
    }
}
