using Common.Interfaces.Enums;
using System.Collections.Generic;

namespace CommonHandler.Interface.DocCircInfo.Models
{
    /// <summary>
    ///     Параметры для создания карточки движения документа
    /// </summary>
    public class DocCircInfoParams
    {
        /// <summary>
        ///     Идентификатор сущности документооборота
        /// </summary>
        public string DocFlowId { get; set; }

        /// <summary>
        ///     Статус передачи пакетов
        /// </summary>
        public DocFlowState DocFlowState { get; set; }

        /// <summary>
        ///     Пакеты	
        /// </summary>
        public List<Package> Packages { get; set; }
    }
}
