namespace IxdeTro.InternalInterfaces.Crl
{
    /// <summary>
    /// Интерфейс загрузчика CRL
    /// </summary>
    internal interface ICrlDownloader
    {
        /// <summary>
        /// Таймаут в миллисекундах на ожидания ответа при попытке скачать CRL
        /// </summary>
        int Timeout { get; set; }

        /// <summary>
        /// Послать запрос cкачивания файла
        /// </summary>
        /// <param name="url">Ссылка на CRL листе</param>
        byte[] CrlDownload(string url);
    }
}
