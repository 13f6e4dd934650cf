/*
 * Holds the MK-Online connection settings: timeout, address, the pause between request and result,
 * the number of tries to get a result, queue name, statistics and disable switches, plus storage
 * and cache parts.
 */
using System;

namespace Config.Interfaces.Parts.MkSettings
{
    public interface IMkOnlineSettings
    {
        IMitaTroSettings CloudStorageSettings { get; }

        ICacheSettings CacheSettings { get; }

        TimeSpan TimeOut { get; }

        string ServiceConnectionAddress { get; }

        TimeSpan TimeBtwReqRes { get; }

        int CountOfTryGetResult { get; }

        string TempQueueName { get; }

        bool NeedCollectStat { get; }

        bool IsDisabled { get; }
    }
}
