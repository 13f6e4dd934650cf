namespace EdoHandler.Regulations.Models.Common
{
    /// <summary>
    /// Информация об организации
    /// </summary>
    public class OrgInfo
    {
        /// <summary>
        /// Кпп
        /// </summary>
        public string Kpp { get; set; }

        /// <summary>
        /// Инн
        /// </summary>
        public string Inn { get; set; }

        /// <summary>
        /// Имя организации
        /// </summary>
        public string OrgName { get; set; }
    }
}
