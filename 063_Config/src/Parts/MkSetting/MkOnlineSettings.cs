/*
 * Groups the online-service settings: nested cloud-storage and cache parts, timing, retry count,
 * address, queue name and two flags. Every value stays null, zero or false until the builder fills
 * it.
 */
using Config.Interfaces.Parts.MkSettings;
using Helper.Static.Common;
using System;

namespace Config.Parts.MkSetting
{
    public class MkOnlineSettings : IMkOnlineSettings
    {
        public IMitaTroSettings CloudStorageSettings { get; set; }

        public ICacheSettings CacheSettings { get; set; }

        public TimeSpan TimeOut { get; set; }

        public string ServiceConnectionAddress { get; set; } 

        public TimeSpan TimeBtwReqRes { get; set; }

        public int CountOfTryGetResult { get; set; }

        public string TempQueueName { get; set; } 

        public bool NeedCollectStat { get; set; }

        public bool IsDisabled { get; set; }

        public override string ToString() => this.TypeToString();
    }
}
