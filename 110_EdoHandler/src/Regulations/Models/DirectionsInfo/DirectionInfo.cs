namespace EdoHandler.Regulations.Models.DirectionsInfo
{
    /// <summary>
    /// Класс, содержащий информацию о направлении обмена
    /// </summary>
    public class DirectionInfo
    {
        /// <summary>
        /// Общая информация об организации
        /// </summary>
        public CommonOrgInfo OrgInfo { get; set; }

        /// <summary>
        /// Почта мониторинга
        /// </summary>
        public string MonitorEmail { get; set; }

        /// <summary>
        /// Тип обратной связи (Репрезентативный - с подписями и кодами, Представительный - без подписей и кодов)
        /// </summary>
        public bool Representative { get; set; }

        /// <summary>
        /// Информация о направлении обмена, специфичная для каждого ведомства (являeтся полем)
        /// </summary>
        public object ConcreteDirection { get; set; }
    }
}
