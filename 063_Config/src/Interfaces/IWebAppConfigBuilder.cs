/*
 * Builds the whole application config in one call.
 */
namespace Config.Interfaces
{
    public interface IWebAppConfigBuilder
    {
        IWebAppConfig BuildWebAppConfig();
    }
}
