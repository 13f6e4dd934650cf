/*
 * Read-only settings that group cache and cloud-storage sub-settings with initiator name and
 * version, an int attempt count, two TimeSpan timings, a temporary queue name and a service
 * address; System is imported only for TimeSpan.
 */
using System;

namespace Settings.Interfaces.Sub
{
    public interface IMkSettings
    {
        ICacheSettings CacheSettings { get; }

        IMitaTroSettings CloudStorageSettings { get; }

        string InitiatorName { get; }

        string InitiatorVersion { get; }

        int CountOfTryGetResult { get; }

        TimeSpan TimeOut { get; }

        TimeSpan TimeBtwReqRes { get; }

        string TempQueueName { get; }

        /// <summary>
        /// Empty keeps the proxy's own default address.
        /// </summary>
        string ServiceConnectionAddress { get; }
    }
}
