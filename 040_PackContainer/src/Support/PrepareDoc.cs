/*
 * Sets each package document's DocSourceContent before packing. For a compressed document, its
 * unpacked content (or, failing that, its original content) is zipped and saved to storage as new
 * content. For any other document, the existing unpacked content is reused; if there is none, a
 * fresh .bin descriptor is made that carries the original content's InternalDocId.
 */
namespace PackContainer.Support
{
    using System;
    using System.IO;
    using CommonModule.Interfaces.PackageDesc;
    using CommonModule.Interfaces.PackageDesc.DocDesc;

    using Helper.Module.Interfaces;
    using Helper.Module.Interfaces.Support;

    using FileProvider.Interfaces;

    using Logger.Interfaces;

    using MessageBroker.Messages.Dto.PackageDesc.DocDesc;

    using PackContainer.Interfaces.Support;

    /// <summary>
    ///     Класс описывает обработку необходимых файлов документов перед запаковкой!
    /// </summary>
    public class PrepareDoc : IPrepareDoc
    {
        #region Fields

        /// <summary>
        ///     Логгирование!
        /// </summary>
        private readonly ILogger<PrepareDoc> _logger;

        /// <summary>
        ///     Объект для работы с zip контейнерами!
        /// </summary>
        private readonly IZipModuleOperator _zipOperator;

        /// <summary>
        ///     Объект отвечающий за работу с документами, находящимися в хранилище!
        /// </summary>
        private readonly IFileProvider _fileProvider;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Инициализация класса описывающего работу для подготовки документов к запаковке
        /// </summary>
        /// <param name="zipOperator">Оператор запаковки</param>
        /// <param name="logger">Логгирование работы класса</param>
        /// <param name="fileProvider">Провайдер файлов в хранилище</param>
        public PrepareDoc(IZipModuleOperator zipOperator, ILogger<PrepareDoc> logger, IFileProvider fileProvider)
        {
            this._zipOperator = zipOperator;
            this._logger = logger;
            this._fileProvider = fileProvider;
        }
        #endregion

        #region Interface Implementations

        /// <inheritdoc />
        public void ZipDocFromPackage(IPackageDesc packageDesc)
        {
            this._logger.LogTrace("Начинаем запаковку документов!");
            try
            {
                // DocSourceContent is replaced on every call, so running this twice on the same
                // package creates and stores a second zip for each compressed document.
                foreach (IDoc package in packageDesc.PackageDocs)
                {
                    package.DocSourceContent = package.IsCompressed
                                                   ? this.ZipDocInfo(package)
                                                   : PrepareDocWhenUnpackSourceContentIsNull(package);
                }
            }
            catch (Exception e)
            {
                this._logger.LogError(e, "Ошибка при запаковке документа!");
                throw;
            }
        }
        #endregion

        #region Methods

        private IContent ZipDocInfo(IDoc docInfo)
        {
            // Unpacked content is preferred; original content is used only when no unpacked
            // content exists.
            IContent docSoruce = GetFirstExistContent(docInfo);
            using (Stream streamToZip = this._fileProvider.GetDocStream(docSoruce))
            {
                // The stream is rewound when possible, so the zip holds the whole document.
                if (streamToZip.CanSeek)
                {
                    streamToZip.Seek(0, SeekOrigin.Begin);
                }

                // The zipped copy gets a new InternalDocId and a random .bin name; that name is
                // passed to the zip operator along with the stream.
                IContent zippedDoc = GetBaseContent(Guid.NewGuid());
                using (IZipDescFile zipDescFile = this._zipOperator.CreateZipFromStream(streamToZip, zippedDoc.OriginalFileName))
                {
                    // The zip is saved to storage before its wrapper is disposed, and the new
                    // descriptor becomes the document's DocSourceContent.
                    this._fileProvider.SaveDocToStorage(zippedDoc, zipDescFile.SourceStream);
                }
                
                return zippedDoc;
            }
        }

        /// <summary>
        /// Throws if the document is null, and also if it has neither unpacked nor original
        /// content; the second message includes the InternalDocId.
        /// </summary>
        private static IContent GetFirstExistContent(IDoc docInfo)
        {
            if (docInfo == null)
            {
                throw new Exception("Информация о документе пуста!");
            }

            if (docInfo.UnpactedSourceContent != null)
            {
                return docInfo.UnpactedSourceContent;
            }

            if (docInfo.OriginalContent != null)
            {
                return docInfo.OriginalContent;
            }

            throw new Exception(string.Format("Не найдено данных для запаковки [{0}]", docInfo.InternalDocId));
        }

        /// <summary>
        /// On the fallback path UnpactedSourceContent is already null, so GetFirstExistContent
        /// returns OriginalContent. The result keeps that content's InternalDocId but gets a new
        /// .bin name and extension.
        /// </summary>
        private static IContent PrepareDocWhenUnpackSourceContentIsNull(IDoc docInfo)
        {
            if (docInfo.UnpactedSourceContent != null)
            {
                return docInfo.UnpactedSourceContent;
            }

            return GetBaseContent(GetFirstExistContent(docInfo).InternalDocId);
        }

        /// <summary>
        /// Two identifiers are involved here: the given internalDcId, and a separate new Guid used
        /// only to build the file name.
        /// </summary>
        private static IContent GetBaseContent(Guid internalDcId)
        {
            return new Content()
                       {
                           FileExtention = ".bin",
                           InternalDocId = internalDcId,
                           OriginalFileName = string.Format("{0:N}.bin", Guid.NewGuid())
                       };
        }
        #endregion
    }
}
