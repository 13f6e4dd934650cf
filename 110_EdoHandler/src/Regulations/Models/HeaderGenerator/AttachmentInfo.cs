namespace EdoHandler.Regulations.Models.HeaderGenerator
{
    /// <summary>
    /// Класс, содержащий информацию о вложении в транзакцию (документ в транзакции)
    /// </summary>
    public class AttachmentInfo
    {
        /// <summary>
        /// Имя файла вложения
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Тип контента
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// Размер файла вложения
        /// </summary>
        public long ContentLength { get; set; }

        /// <summary>
        /// Тип передачи
        /// </summary>
        public string TransferType { get; set; }

    }
}
