/*
 * Two read-only flags, exposed through IMkSettings.CloudStorageSettings.
 */
namespace Settings.Interfaces.Sub
{
    public interface IMitaTroSettings
    {
        bool SendWithStorage { get; }

        bool SendWithZipIfError { get; }
    }
}
