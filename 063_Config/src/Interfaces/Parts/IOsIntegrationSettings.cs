/*
 * Holds the addresses of the OS integration API and the redirect service, with the ping path.
 */
namespace Config.Interfaces.Parts
{
    public interface IOsIntegrationSettings
    {
        string ApiServiceUrl { get; }

        string RedirectServiceUrl { get; }

        string BaseRedirectUrlStart { get; }

        string ApiPartPingAddress { get; }
    }
}
