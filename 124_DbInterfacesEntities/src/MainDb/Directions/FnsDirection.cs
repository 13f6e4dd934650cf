namespace Db.Interfaces.Entities.MainDb.Directions
{
    /// <summary>
    /// Type is a separate value from DirectionBase.Source. Both are plain ints with no range check
    /// here.
    /// </summary>
    public class FnsDirection : DirectionBase
    {
        /// <summary>
        /// Email оператора.
        /// </summary>
        public string OperatorEmail { get; set; }

        /// <summary>
        /// Код ИМНС.
        /// </summary>
        public string CodeIFns { get; set; }

        /// <summary>
        /// Путь к сертификату забиыщика в общем хранилище.
        /// </summary>
        public string SubscriberCertThumb { get; set; }

        /// <summary>
        /// Ид забиратея потока сообщений.
        /// </summary>
        public string SubscriberId { get; set; }

        /// <summary>
        /// Тип настройки.
        /// </summary>
        public int Type { get; set; }
    }
}
