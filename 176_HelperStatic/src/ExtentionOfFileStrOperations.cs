using System;

namespace Helper.Static
{
    /// <summary>
    /// Операции с именами файлов и их расширениями.
    /// </summary>
    public static class ExtentionOfFileStrOperations
    {
        /// <summary>
        /// Расширение, начинающееся с точки: "xml" -> ".xml".
        /// </summary>
        public static string CheckExtStrToStartWithDot(string ext)
        {
            if (string.IsNullOrEmpty(ext) || ext.StartsWith("."))
                return ext;
            return "." + ext;
        }

        /// <summary>
        /// Добавляет расширение к имени файла, если имя им ещё не заканчивается.
        /// </summary>
        public static string ConcatFileNameWithExtIfNeded(this string fileName, string ext)
        {
            if (string.IsNullOrEmpty(ext))
                return fileName;
            ext = CheckExtStrToStartWithDot(ext);
            if (fileName != null && fileName.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                return fileName;
            return fileName + ext;
        }
    }
}
