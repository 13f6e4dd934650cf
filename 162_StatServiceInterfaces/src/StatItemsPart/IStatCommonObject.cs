using System.Xml.Serialization;

namespace StatService.Interfaces.StatItemsPart
{
    /// <summary>
    /// Объект собранной статистики.
    /// </summary>
    public interface IStatCommonObject
    {
        /// <summary>
        /// Версия статистики.
        /// </summary>
        string Version { get; }
    }
}
