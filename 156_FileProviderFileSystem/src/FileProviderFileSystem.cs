/*
 * Stores, retrieves and checks documents as files in one local folder taken from application
 * settings, with each file named after the document's internal id. Every public operation first
 * builds the path through GetPathToLocalFile, which also creates the folder if it is missing.
 * Because of this, no setup call is needed before use.
 */
namespace FileProvider.FileSystem
{
    #region references

    using System.IO;
    using global::Common.Interfaces.Support;
    using global::FileProvider.Interfaces;
    using global::FileProvider.Interfaces.Enum;
    using Logger.Interfaces;
    using Settings.Interfaces;

    #endregion

    /// <summary>
    /// Файловый провайдер выполненный на локальной файловой системе.
    /// </summary>
    public class FileProviderFileSystem: IFileProviderInternal
    {
        /// <summary>
        /// Supplies the storage folder; it is read again on every path lookup rather than cached
        /// here.
        /// </summary>
        private readonly IAppSettings _appSettings;
        private readonly ILogger<FileProviderFileSystem> _logger; 

        public FileProviderFileSystem(IAppSettings appSettings, ILogger<FileProviderFileSystem> logger)
        {
            _appSettings = appSettings;
            _logger = logger;
        }
        public string Name
        {
            get { return "Local File System"; }
        }

        public PriorityType PriorityType
        {
            get { return PriorityType.None; }
        }

        /// <summary>
        /// Сохранить файл.
        /// </summary>
        /// <param name="contentInfo">Информация о содержимом файла.</param>
        /// <param name="stream">Передаваемый поток.</param>
        public void Store(IContentInfo contentInfo, Stream stream)
        {
            // A non-seekable stream cannot be rewound, so it is copied from its current position
            // and only a warning is logged.
            if (!stream.CanSeek)
            {
                this._logger.LogWarn("Переданный поток данный не находится в нулевой позиции и не может быть передвинут.");
            }

            if (stream.CanSeek)
            {
                // Rewinding makes the whole content get copied even if the caller has already
                // moved the stream's position.
                stream.Seek(0, SeekOrigin.Begin);
            }

            var localFile = this.GetPathToLocalFile(contentInfo);
            if ( this.CheckThatFileExist(localFile) )
            {
                this._logger.LogWarn("Файл уже есть, он будет перезаписан!");
            }

            // FileMode.Create truncates an existing file, so storing the same id twice replaces
            // the content instead of appending to it.
            using (var targetStream = new FileStream(localFile, FileMode.Create, FileAccess.ReadWrite))
            {
                stream.CopyTo(targetStream);
            }
        }

        /// <summary>
        /// Получить файл.
        /// </summary>
        /// <param name="contentInfo">Информация о содержимом файла.</param>
        /// <returns>Получаемый поток.</returns>
        public Stream Get(IContentInfo contentInfo)
        {
            var localFile = this.GetPathToLocalFile(contentInfo);
            if ( !this.CheckThatFileExist(localFile) )
            {
                throw new FileNotFoundException("Файл по пути [" + localFile + "] не найден");
            }

            // The caller owns the returned stream and must dispose it; FileShare.Read lets other
            // readers open the file meanwhile but blocks writers such as Store.
            var localStream = new FileStream(localFile, FileMode.Open, FileAccess.Read, FileShare.Read);

            return localStream;
        }

        /// <summary>
        /// Проверить, что запрашиваемый документ находится в хранилище.
        /// </summary>
        /// <param name="contentInfo">Информация о содержимом файла.</param>
        /// <returns>true если файл есть, иначе false.</returns>
        public bool CheckThatExist(IContentInfo contentInfo)
        {
            return this.CheckThatFileExist(this.GetPathToLocalFile(contentInfo));
        }

        private bool CheckThatFileExist(string pathToFile)
        {
            return File.Exists(pathToFile);
        }

        /// <summary>
        /// Путь к файлу в директории на локальной файловой системе, для хранения файлов.
        /// </summary>
        private string GetPathToLocalFile(IContentInfo contentInfo)
        {
            // Because the folder is created here, CheckThatExist and Get also create it as a side
            // effect.
            if (!Directory.Exists(this._appSettings.FolderSettings.LocalStorageFolder))
            {
                Directory.CreateDirectory(this._appSettings.FolderSettings.LocalStorageFolder);
            }

            // Formatting the id with "{0}" maps, for example, id 42 to a file named "42" with no
            // extension inside the storage folder.
            return Path.Combine(this._appSettings.FolderSettings.LocalStorageFolder, string.Format("{0}", contentInfo.InternalDocId));
        }
    }
}
