using System;

namespace OnlineMkProxy.CommonInterfaces.BaseTypes.Exc
{
    /// <summary>
    /// Обертка над исключением фейла при загрузке файла в хранилище
    /// </summary>
    public class FailedToLoadFileToCloudStorageException : Exception
    {
        /// <summary>
        /// фейл при загрузке файла в хранилище
        /// </summary>
        public FailedToLoadFileToCloudStorageException(
            string fileName,
            string loadErrorInf
            ) : base($"Не удалось загрузить документ [{fileName}] в хранилище по причине [{loadErrorInf}]!")
        {
        }
    }
}
