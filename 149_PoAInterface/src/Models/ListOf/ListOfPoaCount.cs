using System.Collections.Generic;
using PoA.Common.BaseTypes.Enums;

namespace PoA.Interface.Models.ListOf
{
    /// <summary>
    /// Record equality compares ByType by dictionary reference, not by its contents.
    /// </summary>
    public record ListOfPoaCount
    {
        /// <summary>
        /// Всего PoA  разбитых на разные группы
        /// </summary>
        public int AllCount { get; set; }

        /// <summary>
        /// Разделение по типам PoA
        /// </summary>
        public Dictionary<PoAType, int> ByType { get; set; }
    }
}
