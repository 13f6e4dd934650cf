namespace EdoHandler.Regulations.Models.DirectionsInfo
{
    /// <summary>
    /// Класс, храняющий основную информацию об организации
    /// </summary>
    public class CommonOrgInfo
    {
        /// <summary>
        /// Наименование
        /// </summary>
        public string OrgName { get; set; }
        /// <summary>
        /// Почтовый ящик
        /// </summary>
        public string BoxName { get; set; }
        /// <summary>
        /// ИНН
        /// </summary>
        public string Inn { get; set; }
        /// <summary>
        /// Почта
        /// </summary>
        public string Email { get; set; }
    }
}
