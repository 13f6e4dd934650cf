namespace EdoHandler.Regulations.Models.HeaderGenerator
{
    /// <summary>
    /// Класс, содержащий информацию о транзакциии
    /// </summary>
    public class HeaderGeneratedResult
    {
        /// <summary>
        /// XML-текст транзакции
        /// </summary>
        public string MessageHeader {get; set; }

        /// <summary>
        /// Идентификатор XML-документа транзакции
        /// </summary>
        public string MessageId { get; set; }
    }
}
