/*
 * Sets whether MK-Online results are cached and names the cache database.
 */
namespace Config.Interfaces.Parts.MkSettings
{
    public interface ICacheSettings
    {
        bool IsCacheEnabled { get; }

        string CacheDbName { get; }
    }
}
