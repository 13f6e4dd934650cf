/*
 * Holds two sending switches, exposed as CloudStorageSettings of the MK-Online settings.
 */
namespace Config.Interfaces.Parts.MkSettings
{
    public interface IMitaTroSettings
    {
        bool SendWithStorage { get; }

        bool SendWithZipIfError { get; }
    }
}
