using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Models.Common
{
    /// <summary>
    /// Класс, содержащий информацию о типе транзакиции для отображения в истории
    /// </summary>
    public class TransViewInfo
    {
        /// <summary>
        /// Имя для отображения
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Код транзакции
        /// </summary>
        public int TransCode { get; set; }

        /// <summary>
        /// Флаг, нужно ли скрывать при отображении истории для пользователей
        /// </summary>
        public bool IsHideForUser { get; set; }

        /// <summary>
        /// Флаг, является ли транзакция исходящей
        /// </summary>
        public bool IsOut { get; set; }

        /// <summary>
        /// Тип транзакции
        /// </summary>
        public TransactionType Transaction { get; set; }
    }
}
