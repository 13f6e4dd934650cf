namespace EdoHandler.Regulations.Models.HeaderGenerator.Department
{
    /// <summary>
    /// Класс, который содержит информацию о информации состава файла-дескриптора транзакции для отправки поддерживающих сообщений  для РПН (вспомогательных сообщений, не несущих полезной нагрузки)
    /// </summary>
    public class RpnSupportMessageHeaderData : BaseDepartmentMessageHeaderData
    {
        /// <summary>
        /// Версия формата
        /// </summary>
        public string FormatVersion { get; set; }

        /// <summary>
        /// Идентификатор пользователя
        /// </summary>
        public string UserId { get; set; }
    }
}
