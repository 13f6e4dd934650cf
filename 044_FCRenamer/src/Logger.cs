namespace FCRenamer
{
    #region

    using System;
    using System.Globalization;
    using System.Reflection;
    using Delimon.Win32.IO;

    #endregion

    /// <summary>
    ///     Содержит логику реализации механизма логирования действий переименования
    ///     файлов.
    /// </summary>
    internal static class Logger
    {
        #region Settings

        #region Private

        /// <summary>
        /// 52428800 bytes is 50 * 1024 * 1024. The size is checked only once, from the static
        /// constructor, so the log can grow past it during a run.
        /// </summary>
        private const int MaxLogSize = 52428800; // Ограничение размера файла лога в 50 Мб.

        private static readonly string LogPath;

        private static readonly CultureInfo Culture;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Определяет путь, по которому будет размещен файл лога.
        /// </summary>
        static Logger()
        {
            // The log is written next to the executing assembly, so that folder must be writable.
            LogPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/Renamer.log";

            // Для форматирования времени и даты используется культура РФ.
            Culture = new CultureInfo("ru-RU");

            // Runs before the first message is written, so an oversized log is deleted rather than
            // appended to.
            RemoveBigLog();
        }

        #endregion

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Осуществляет непосредственную запись полученной информации в файл лог.
        /// </summary>
        /// <param name="msg"> Сообщение, которое будет записано в файл лог. </param>
        public static void Log(string msg)
        {
            File.AppendAllText(LogPath, GetDateTime() + "\t\t" + msg + "\r\n");
        }

        public static void LogError(string msg)
        {
            // Same tab-separated layout as Log, with Error in the middle field.
            File.AppendAllText(LogPath, GetDateTime() + "\tError\t" + msg + "\r\n");
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Удаляет файл лога в случае, если он слишком разросся.
        /// </summary>
        private static void RemoveBigLog()
        {
            try
            {
                if (File.Exists(LogPath))
                {
                    var logSize = new FileInfo(LogPath).Length;

                    // Если файл больше 50 Мб, то данный файл подлежит удалению.
                    if (logSize > MaxLogSize)
                    {
                        System.IO.File.Delete(LogPath);
                    }
                }
            }
            catch (Exception ex)
            {
                Log($"Не удалось удалить файл логов по причине [{ex}]");
            }
        }

        private static string GetDateTime()
        {
            var date = DateTime.Now;
            return "[" + date.ToString(Culture) + "]";
        }

        #endregion
    }
}
