/*
 * Read-only database connection settings: credentials, database name, role, client library,
 * charset, connection lifetime, and a network flag with address and port.
 */
namespace Settings.Interfaces.Sub
{
    public interface IDbSettings
    {
        string UserId { get; }

        string Password { get; }

        string DataBaseName { get; }

        string Role { get; }

        string ClientLib { get; }

        int ConnectionLifeTime { get; }

        string Charset { get; }

        bool IsNetwork { get; }

        string NetworkAddress { get; }

        int ServerPort { get; }
    }
}
