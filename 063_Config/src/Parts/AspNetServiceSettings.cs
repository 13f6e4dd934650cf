/*
 * Holds whether the module's HTTP service runs and on which port.
 */
using Config.Interfaces.Parts;

namespace Config.Parts
{
    public class AspNetServiceSettings : IAspNetServiceSettings
    {
        public bool IsServiceEnabled { get; set; }

        public int Port { get; set; }
    }
}
