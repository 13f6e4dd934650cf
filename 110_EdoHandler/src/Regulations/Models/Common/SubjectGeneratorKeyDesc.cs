using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Models.Common
{
    /// <summary>
    /// Класс, отвечающий за описание ключа генератора тем
    /// </summary>
    public record SubjectGeneratorKeyDesc
    {
        /// <summary>
        /// Тип транзакции
        /// </summary>
        public TransactionType TransactionType { get; init; }

        /// <summary>
        /// Тип документа
        /// </summary>
        public DocumentType DocumentType { get; set; }
    }
}
