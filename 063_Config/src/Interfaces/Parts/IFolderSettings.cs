/*
 * Gives the folder paths the application works with.
 */
namespace Config.Interfaces.Parts
{
    public interface IFolderSettings
    {
        string PathToRootRefDir { get; }

        string PathToDbFolder { get; }

        string PathToStorageFolder { get; }

        string StartUpFolder { get; }

        string PathToTempFolder { get; }

        /// <summary>
        /// The only path with a setter, so it can change after the config is built.
        /// </summary>
        string PathToStatFolder { get; set; }

        bool IsNetWorkFolder { get; }
    }
}
