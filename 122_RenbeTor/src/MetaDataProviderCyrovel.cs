using System;

namespace RenbeTor
{
    /// <summary>
    /// Реализует механизмы получения информации, требуемой для проверок Росстата,
    /// посредством файлов шаблонов, путь к которым определяет провайдер файлов.
    /// </summary>
    public class MetaDataProviderCyrovel : IMetaDataProviderCyrovel
    {
        private FormatCheck4PX_Interfaces.IFileProvider _fileProvider;

        /// <summary>
        /// Создается провайдер метаданных.
        /// </summary>
        /// <param name="fileProvider">Провайдер к данным</param>
        public MetaDataProviderCyrovel(FormatCheck4PX_Interfaces.IFileProvider fileProvider)
        {
            // The provider is only stored here and is first used when a template is requested.
            _fileProvider = fileProvider;
        }

       

        #region IMetaDataProviderCyrovel members

        /// <summary>
        /// Строит имя требуемого XML-документа и возвращает путь к нему, полученный от провайдера файлов.
        /// </summary>
        /// <param name="code">Код загружаемого метаэлемента</param>
        /// <returns>Путь к файлу, содержащему запрошенный метаэлемент</returns>
        /// <exception cref="System.ArgumentException">Ошибочен параметр имени файла</exception>
        public string PreloadCyrovelTemplate(string code)
        {
            // Builds <startup>\cyrovel\Templates\<code>.xml with a fixed backslash separator and
            // hands it to the file provider, which returns the path actually used; e.g. code "abc"
            // ends in \cyrovel\Templates\abc.xml. Characters that are invalid in paths make
            // Path.Combine throw ArgumentException.
            return _fileProvider.GetFilePath(System.IO.Path.Combine(_fileProvider.GetStartupDirectory(), String.Format("cyrovel\\Templates\\{0}.xml", code)));
        }

        #endregion
    }
}
