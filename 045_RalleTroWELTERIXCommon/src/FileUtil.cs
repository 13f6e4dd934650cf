using System;
using System.IO;

namespace RalleTro.WELTERIX.Common
{
    /// <summary>
    /// Различные операции с файлами и директориями.
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// Создает уникальный файл, с учетом длины пути и текущего времени.
        /// </summary>
        /// <param name="path">Директория в которой нужно создать файл</param>
        /// <returns></returns>
        public static string CreateNewFilePathWithMilliseconds(string path)
        {
            // Appends the current millisecond (0–999) with no separator, e.g. "report" at 437 ms
            // gives "report437"; the file itself is not created.
            var result = path + DateTime.Now.Millisecond;
            while (File.Exists(result))
            {
                result = path + DateTime.Now.Millisecond;
            }

            return result;    
        }   
    }
}
