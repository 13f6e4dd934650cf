namespace OnlineMkProxy.CommonInterfaces.Impl
{
    /// <summary>
    /// Хэш значения обьекта
    /// </summary>
    public class CommonHashData : ICommonHashData
    {
        /// <summary>
        /// Хэш стандартного КЛ тех формата
        /// </summary>
        public string KeyHash { get; set; }

        /// <summary>
        /// Хэш полного текста по содержимому КЛ тех формата
        /// </summary>
        public string FileHash { get; set; }

        /// <summary>
        /// ВЕРСИЯ документа
        /// </summary>
        public string VersionInfo { get; set; }

        /// <summary>
        /// Полный соответсвующий только для даного сочетания не более того
        /// </summary>
        public string CommonHash { get; set; }
    }
}
