using EdoHandler.Regulations.Models.Common;

namespace EdoHandler.Regulations.Models.DescGenerator.Department.Rpn.Report
{
    /// <summary>
    /// Класс, содержащий информацию о дополнительном документе для отправки в РПН (описание)
    /// </summary>
    public class RpnReportSupportDescription
    {
        /// <summary>
        /// Период
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// Имя формы
        /// </summary>
        public string FormName { get; set; }

        /// <summary>
        /// Информация об организации
        /// </summary>
        public OrgInfo OrgInfo { get; set; }
    }
}
