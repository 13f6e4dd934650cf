using System;

namespace OnlineMkProxy.CommonInterfaces
{
    /// <summary>
    /// Хэш значения обьекта
    /// </summary>
    public interface ICommonHashData
    {
        /// <summary>
        /// Хэш стандартного КЛ тех формата
        /// </summary>
        public String KeyHash { get; }

        /// <summary>
        /// Хэш полного текста по содержимому КЛ тех формата
        /// </summary>
        public String FileHash { get; }

        /// <summary>
        /// ВЕРСИЯ документа
        /// </summary>
        public String VersionInfo { get; }

        /// <summary>
        /// Полный соответсвующий только для даного сочетания не более того
        /// </summary>
        public String CommonHash { get; }
    }
}
