/*
 * Holds the switch and file name for a local cache database. The builder replaces the default
 * name.
 */
using Config.Interfaces.Parts.MkSettings;
using Helper.Static.Common;

namespace Config.Parts.MkSetting
{
    public class CacheSettings : ICacheSettings
    {
        public bool IsCacheEnabled { get; set; } = true;

        public string CacheDbName { get; set; } = "refmkcache.db";
        public override string ToString() => this.TypeToString();
    }
}
