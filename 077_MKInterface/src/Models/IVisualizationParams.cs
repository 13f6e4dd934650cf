using System.Collections.Generic;

namespace MK.Interface.Models
{
    /// <summary>
    /// Параметры визуализации
    /// </summary>
    public interface IVisualizationParams
    {
        /// <summary>
        /// Набор подстановки
        /// </summary>
        Dictionary<string, List<string>> Keys { get; }
    }
}
