namespace CommonHandler.Interface.ContentLoader
{
    /// <summary>
    /// Each message has its own unpack folder. An existing folder is emptied before reuse, so files
    /// from an earlier run are lost. Names built from data should go through NormalizeNameForFs
    /// before use on disk.
    /// </summary>
    public interface ICommonPackageExtractor
    {
        /// <summary>
        ///     Получение пути к папке с распакованным пакетом
        /// </summary>
        /// <param name="messageId">Id обработки</param>
        /// <returns>Путь к папке с распакованным пакетом</returns>
        string GetPathToActualFolder(string messageId);

        /// <summary>
        ///     Проверка существования папки для распаковки, если такая папка есть,
        ///     то папка очищается, если папки нет, то таковая создается
        /// </summary>
        /// <param name="pathToFolder">Путь к папке для распаковки пакета</param>
        /// <returns>Результат проверки</returns>
        bool CheckFolderExistOrCreateEmpty(string pathToFolder);
        
        /// <summary>
        ///     Нормализует имя исходящего файла (удаляет недопустимые символы)
        /// </summary>
        /// <param name="someData">Данные, из которых будет сгенерировано имя файла.</param>
        /// <returns>Нормализованное имя файла.</returns>
        string NormalizeNameForFs(string someData);
    }
}
