using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Models.Common
{
    /// <summary>
    /// Информация о названии пакета
    /// </summary>
    public class PackageNameInfo
    {
        /// <summary>
        /// Тип транзакции
        /// </summary>
        public TransactionType TransactionType { get; set; }

        /// <summary>
        /// Тип документа
        /// </summary>
        public DocumentType DocumentType { get; set; }

        /// <summary>
        ///     Ящик отправителя
        /// </summary>
        public string SenderId { get; set; }

        /// <summary>
        ///     Ящик получателя
        /// </summary>
        public string ReceiverId { get; set; }

        /// <summary>
        ///     Идентификатор документооборота
        /// </summary>
        public string Id { get; set; }
    }
}
