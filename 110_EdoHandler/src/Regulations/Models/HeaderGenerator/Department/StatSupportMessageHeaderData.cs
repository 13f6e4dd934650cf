namespace EdoHandler.Regulations.Models.HeaderGenerator.Department
{
    /// <summary>
    /// Класс, который содержит информацию о информации состава файла-дескриптора транзакции для отправки поддерживающих сообщений  для Росстата (вспомогательных сообщений, не несущих полезной нагрузки)
    /// </summary>
    internal class StatSupportMessageHeaderData : BaseDepartmentMessageHeaderData
    {
        /// <summary>
        /// Флаг, является ли дополнительное сообщение неформализованной информацией
        /// </summary>
        public bool IsStatUnformal { get; set; }

        /// <summary>
        /// Идентификатор сообщения, для которого предназначается информация
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// Имя файла
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Имя формы
        /// </summary>
        public string FormName { get; set; }

        /// <summary>
        /// Тип сообщения
        /// </summary>
        public string MsgType { get; set; }
    }
}
