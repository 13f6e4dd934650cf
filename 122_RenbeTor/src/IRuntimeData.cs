/*
 * Groups what evaluation needs at run time: the external data source, the gather sink, the
 * conditional rows and the cross-period flag.
 */
using System.Collections.Generic;

namespace RenbeTor
{
    interface IRuntimeData
    {
        IExternalRuntime ExternalRuntime { get; }
        IGatherSource GatherSource { get; }
        List<string[]> ConditionalRows { get; }
        bool IsCrossPeriod { get; }
    }
}
