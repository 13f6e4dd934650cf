namespace EdoHandler.Regulations.Models.HeaderGenerator.Department
{
    /// <summary>
    /// Класс, который содержит информацию о информации состава файла-дескриптора транзакции для отправки поддерживающих сообщений  для Соцтфонда (вспомогательных сообщений, не несущих полезной нагрузки)
    /// </summary>
    public class PfrSupportMessageHeaderData : BaseDepartmentMessageHeaderData
    {
        /// <summary>
        /// Тип сообшения
        /// </summary>
        public string MsgType { get; set; }

        /// <summary>
        /// Регистрационный номер
        /// </summary>
        public string RegNum { get; set; }
    }
}
