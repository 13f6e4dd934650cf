/*
 * Read-only proxy URL with login and password, all strings.
 */
namespace Settings.Interfaces.Sub
{
    public interface IProxySettings
    {
        string Url { get; }

        string Login { get; }

        string Password { get; }
    }
}
