using System.Collections.Generic;
using System.Threading.Tasks;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Models;

namespace PoA.Interface.StorageAdapter
{
    /// <summary>
    /// Detects a document's format version and loads it. The entryId overloads load stored entries,
    /// one or a list; DetectFormatVersion takes either a parsed XmlDocument or XML given as a
    /// string.
    /// </summary>
    public interface IPoAStorageAdapterInternal
    {
        /// <summary>
        /// Определяет
        /// </summary>
        /// <param name="entryIds"></param>
        /// <returns></returns>
        Task<List<IPoADocInfo>> DetectAndLoadFromXml(List<string> entryIds);

        /// <summary>
        /// Определяет формат загружает, только в том случае если поиск был по файлуам
        /// </summary>
        /// <param name="entryId"></param>
        /// <returns></returns>
        Task<IPoADocInfo> DetectAndLoadFromXml(string entryId);

        /// <summary>
        /// Определние формата доверенности
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <returns></returns>
        FormatVersion DetectFormatVersion(System.Xml.XmlDocument xmlDocument);


        /// <summary>
        /// Системный метод для определения формата, из строки
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <returns></returns>
        FormatVersion DetectFormatVersion(string xmlDocument);
    }
}
