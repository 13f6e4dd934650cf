/*
 * Reads the metadata version once, at construction, from version.id in the metadata directory and
 * keeps it as ActualVersion.
 */
using Delimon.Win32.IO;
using FCRenamer.Abstractions.Internal.Metadata;
using FCRenamer.Abstractions.Internal.Metadata.VersionInfo;
using System;

namespace FCRenamer.Metadata.VersionInfo
{
    public class VersionProvider : IVersionProvider
    {
        public string FileName => "version.id";

        public string ActualVersion { get; }

        public VersionProvider(string pathToMetaDirectory)
        {
            ActualVersion = TryGetVersionOrDefault(pathToMetaDirectory);
        }

        private string TryGetVersionOrDefault(string pathToRootMetaDir)
        {
            try
            {
                // Surrounding whitespace is trimmed, so a file holding "2.1" plus a newline yields
                // "2.1"; any read error is logged and the version falls back to "1.0".
                return Delimon.Win32.IO.File.ReadAllText(Delimon.Win32.IO.Path.Combine(pathToRootMetaDir, FileName)).Trim();
            }
            catch (Exception ex)
            {
                Logger.LogError("Ошибка при попытке прочитать файл описания версии. Будет использована версия 1.0 [" + ex.Message + "]");
                return "1.0";
            }
        }
    }
}
