using PoA.Common.BaseTypes.Enums;

namespace PoA.Interface.StorageAdapter
{
    /// <summary>
    /// Picks the format provider that matches a FormatVersion.
    /// </summary>
    public interface IFormatProviderFactory
    {   
        /// <summary>
        /// Возвращает загрузчик по версии форматов
        /// </summary>
        /// <param name="formatVersion"></param>
        /// <returns></returns>
        IFormatProviderBase LoadProvider(FormatVersion formatVersion);
    }
}
