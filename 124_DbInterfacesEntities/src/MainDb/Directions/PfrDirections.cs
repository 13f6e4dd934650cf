namespace Db.Interfaces.Entities.MainDb.Directions
{
    /// <summary>
    /// Настройки отчётности для ПФР
    /// </summary>
    public class PfrDirections : DirectionBase
    {
        /// <summary>
        /// Регистрационный номер ПФР
        /// </summary>
        public string RegNo { get; set; }

        /// <summary>
        /// Номер страхователя ПФР
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Отдел назначения ПФР
        /// </summary>
        public string Destination { get; set; }

        /// <summary>
        /// Автоматическая регистрация входящикх, инкрементом  
        /// </summary>
        public int AutoSetup { get; set; }

        /// <summary>
        /// 1 - При получении пенсионного ответа необходимо создавать ЭТК.
        /// 0 - Обычная пенсионная отчётность.
        /// </summary>
        public int Etk { get; set; }
        
    }
}
