using System.Collections.Generic;
using Common.Interfaces.Models.Common;
using Common.Interfaces.Models.DocFlowTrans;

namespace EdoHandler.Regulations.Models.DbTransAdapterInfo
{
    /// <summary>
    /// Класс, описывающий информацию о транзакции
    /// </summary>
    public class TransInfo
    {
        /// <summary>
        /// Информация о транзакции из базы данных
        /// </summary>
        public DbTransInfo DbTransInfo { get; set; }

        /// <summary>
        /// Перечень информации о сообщениях
        /// </summary>
        public IList<MessageInfo> ListMessageInfo { get; set; }

        /// <summary>
        /// Общая информация о документообороте транзакции
        /// </summary>
        public DocFlowTransInfo TransCommonInfo { get; set; }
    }
}
