/*
 * Sets whether the local ASP.NET service runs and on which port.
 */
namespace Config.Interfaces.Parts
{
    public interface IAspNetServiceSettings
    {
        bool IsServiceEnabled { get; }

        int Port { get; }
    }
}
