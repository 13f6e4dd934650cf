using System;

namespace Db.Interfaces.Entities.MainDb.Directions
{
    /// <summary>
    /// OpenFrom and OpenTo bound the period for collecting messages. Neither is nullable, so a
    /// bound left unset reads as DateTime.MinValue.
    /// </summary>
    public class DirectionBase
    {
        /// <summary>
        /// Уникальный Id настройки.
        /// </summary>
        private int Id { get; set; }

        /// <summary>
        /// Id ящика, для которого настраивается отчётность.
        /// </summary>
        public string BoxName { get; set; }

        /// <summary>
        /// Дата с какой приложение должно забирать поток сообщений.
        /// </summary>
        public DateTime OpenFrom { get; set; }

        /// <summary>
        /// Дата по какую приложение должно забирать поток сообщений.
        /// </summary>
        public DateTime OpenTo { get; set; }

        /// <summary>
        /// id источника из перечисления EnumSettingsGroup в TaxBox.
        /// </summary>
        public int Source { get; set; }
    }
}
