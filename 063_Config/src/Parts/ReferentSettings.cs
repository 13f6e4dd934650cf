/*
 * Holds one flag the builder derives from the Referent/Ackom key.
 */
using Config.Interfaces.Parts;

namespace Config.Parts
{
    public class ReferentSettings : IReferentSettings
    {
        public bool TellarixMode { get; set; }
    }
}
