/*
 * Holds the folder paths the configuration is built from. Only the temp folder gets a value on
 * construction; every other path stays null until set.
 */
using Config.Interfaces.Parts;
using Helper.Static.Common;
using System.IO;

namespace Config.Parts
{
    public class FolderSettings : IFolderSettings
    {
        public FolderSettings()
        {
            // Defaults to the current user's temp path, and callers may overwrite it.
            PathToTempFolder = Path.GetTempPath();
        }
        public string PathToRootRefDir { get; set; }

        public string PathToDbFolder { get; set; }

        public string PathToStorageFolder { get; set; }

        public string StartUpFolder { get; set; }

        public string PathToTempFolder { get; set; }

        public string PathToStatFolder { get; set; }

        public bool IsNetWorkFolder { get; set; }

        public string DefaultTempPath { get; set; }

        public override string ToString() => this.TypeToString();
    }
}
