namespace IxdeTro.Model
{
    /// <summary>
    /// Структура описания пространства имен
    /// </summary>
    internal struct XmlNamespace
    {
        /// <summary>
        /// Префикс
        /// </summary>
        public string prefix;

        /// <summary>
        /// Ссылка
        /// </summary>
        public string uri;
    }
}
