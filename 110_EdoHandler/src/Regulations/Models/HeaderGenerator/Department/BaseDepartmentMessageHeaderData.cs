namespace EdoHandler.Regulations.Models.HeaderGenerator.Department
{
    /// <summary>
    /// Базовый класс, который содержит информацию о информации состава файла-дескриптора транзакции для отправки поддерживающих сообщений (вспомогательных сообщений, не несущих полезной нагрузки)
    /// </summary>
    public abstract class BaseDepartmentMessageHeaderData
    {
        /// <summary>
        /// Код транзакции
        /// </summary>
        public int TransactionCode { get; set; }

        /// <summary>
        /// Имя сборки для загрузки (непосредственорно на стороне обработчиков)
        /// </summary>
        public string PluginName { get; set; }
    }
}
