/*
 * Cache settings: an on/off switch, the database name and its folder.
 */
namespace Settings.Interfaces.Sub
{
    public interface ICacheSettings
    {
        bool IsCacheEnabled { get; }

        string CacheDbName { get; }

        string PathToDbFolder { get; }
    }
}
