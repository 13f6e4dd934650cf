/*
 * Maps a message id to a working folder under the current session temp folder, after stripping
 * characters that cannot appear in a file name. It also tells callers whether that folder already
 * holds files or was just created empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CommonHandler.Interface.ContentLoader;
using TempFldOperator.Interfaces;

namespace CommonHandler.Service.ContentLoader
{
    public class CommonPackageExtractor : ICommonPackageExtractor
    {
        private readonly ITempFldOperator _tempFldOperator;

        public CommonPackageExtractor(ITempFldOperator tempFldOperator)
        {
            _tempFldOperator = tempFldOperator;
        }

        public string GetPathToActualFolder(string messageId)
        {
            return Path.Combine(_tempFldOperator.CurrentSessionTempFolder, NormalizeNameForFs( messageId));
        }

        public string NormalizeNameForFs(string someData)
        {
            // Null or empty input throws ArgumentException; input made only of invalid characters
            // passes this check and comes back as an empty string.
            if (string.IsNullOrEmpty(someData))
            {
                throw new ArgumentException("Переданные для обработки данные не валидны!");
            }
            var stringBuilder = new StringBuilder(someData);
            // The slash is invalid on every platform, so "a/b" becomes "ab".
            foreach (var wrongSymbol in Path.GetInvalidFileNameChars())
            {
                if (someData.Contains(wrongSymbol))
                {
                    stringBuilder.Replace(wrongSymbol.ToString(), string.Empty);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns true only when the folder exists and holds at least one file at any depth. A
        /// folder containing nothing but empty subfolders is deleted recursively and recreated, and
        /// false tells the caller to fill it.
        /// </summary>
        public bool CheckFolderExistOrCreateEmpty(string pathToFolder)
        {
            if (Directory.Exists(pathToFolder))
            {
                if (Directory.GetFiles(pathToFolder, "*", SearchOption.AllDirectories).Any())
                {
                    return true;
                }

                Directory.Delete(pathToFolder, true);
            }

            Directory.CreateDirectory(pathToFolder);

            return false;
        }
    }
}
