/*
 * Holds a single flag, TellarixMode, for the referent settings.
 */
namespace Config.Interfaces.Parts
{
    public interface IReferentSettings
    {
        bool TellarixMode { get; }
    }
}
