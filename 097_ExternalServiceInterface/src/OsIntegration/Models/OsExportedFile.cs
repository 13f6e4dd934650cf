/*
 * Record of one file unpacked from a container: its kind, path and file name.
 */
using ExternalService.Interface.BaseTypes.Enums;

namespace ExternalService.Interface.OsIntegration.Models
{
    public class OsExportedFile
    {
        /// <summary>
        /// Public mutable fields rather than properties, so any holder can change the values the
        /// constructor set.
        /// </summary>
        public OsImportType TypeOfOsImport;
        public string PathToFile;
        public string FileName;

        public OsExportedFile(OsImportType typeOfOsImport, string pathToFile, string fileName)
        {
            TypeOfOsImport = typeOfOsImport;
            PathToFile = pathToFile;
            FileName = fileName;
        }
    }
}
