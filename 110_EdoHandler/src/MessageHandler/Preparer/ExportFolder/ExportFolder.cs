/*
 * Builds and, if needed, creates an export folder under the configured root directory for a
 * mailbox name. The folder name is "EXPT", then the first four characters of the name, a dot, and
 * the last three characters; for example "ABCD1234" gives "EXPTABCD.234". Names shorter than four
 * characters, or a missing root path, throw an exception.
 */
using Config.Interfaces;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ExportFolder;
using System;
using System.IO;

namespace EdoHandler.MessageHandler.Preparer.ExportFolder
{
    internal class ExportFolder : IExportFolder
    {
        private readonly IWebAppConfig _webAppConfig;

        public ExportFolder(IWebAppConfig webAppConfig)
        {
            _webAppConfig = webAppConfig;
        }

        public string Create(string boxName)
        {
            if (string.IsNullOrEmpty(boxName) || boxName.Length < 4)
            {
                throw new Exception($"Передано некорректное имя ящика: {boxName}");
            }

            var pathToDirPreparer = _webAppConfig?.FoldersSettings?.PathToRootRefDir;
            if (string.IsNullOrEmpty(pathToDirPreparer))
            {
                throw new Exception($"Не найден путь до корневого каталога Референта");
            }

            var preparerFolderName = $"EXPT{boxName.Substring(0, 4)}.{boxName.Substring(boxName.Length - 3, 3)}";
            var preparerExportFolderPath = Path.Combine(pathToDirPreparer, preparerFolderName);
            if (!Directory.Exists(preparerExportFolderPath))
            {
                Directory.CreateDirectory(preparerExportFolderPath);
            }

            return preparerExportFolderPath;
        }
    }
}
