namespace Settings.Interfaces.Sub
{
    public interface IFolderSettings
    {
        /// <summary>
        /// Holds ModuleSystem.config.
        /// </summary>
        string PathToRootRefDir { get; }

        string TempFileFolder { get; }

        string LocalStorageFolder { get; }

        /// <summary>
        /// Empty when no statistics are collected.
        /// </summary>
        string PathToStatFolder { get; }
    }
}
