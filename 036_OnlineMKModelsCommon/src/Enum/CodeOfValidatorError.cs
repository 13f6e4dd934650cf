namespace OnlineMK.Models.Common.Enum
{
    /// <summary>
    /// Код ошибки
    /// </summary>
    public enum CodeOfValidatorError
    {
        /// <summary>
        /// Ошибка распаковки запаковки
        /// </summary>
        ZipOperationFailed = -2,

        /// <summary>
        /// Ошибка скачивания документа с ЦХД
        /// </summary>
        DownLoadDocFailed = -3,

        /// <summary>
        /// Ошибка выгрузки файла в базу X
        /// </summary>
        LoadDocToBaseXFailed  = -4,

        /// <summary>
        /// Ошибка проверки файла на аттач
        /// </summary>
        LoadedFileIsNotXml = -5,

        /// <summary>
        /// Документ не найден в архиве
        /// </summary>
        DocNotFoundInZip = -6,

        /// <summary>
        /// Ошибка десериализации json
        /// </summary>
        JsonDeserializeError = -7,

        /// <summary>
        /// По пути не найден дескриптор пакета
        /// </summary>
        BatchDescNotFoundInZip = -8,

        /// <summary>
        /// На вход подали не архив а прямую ссылку
        /// </summary>
        InputInfoIsNotZip = -9,

        /// <summary>
        /// Ошибка закрытия зип архива
        /// </summary>
        ZipCloseFailed = -10,

        /// <summary>
        /// В дескрипторе пакета список документов пуст
        /// </summary>
        EmptyDocuments = -11
    }
}
