/*
 * Holds the address and login credentials of a proxy server.
 */
namespace Config.Interfaces.Parts
{
    public interface IProxySettings
    {
        string Login { get; }

        string Password { get; }

        string Url { get; }
    }
}
