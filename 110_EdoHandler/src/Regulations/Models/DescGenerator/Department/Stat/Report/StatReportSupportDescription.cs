namespace EdoHandler.Regulations.Models.DescGenerator.Department.Stat.Report
{
    /// <summary>
    /// Класс, описывающий информацию для дополнительного документа для отчета, отправляемого в Росстат
    /// </summary>
    internal class StatReportSupportDescription
    {
        /// <summary>
        /// Тип периода
        /// </summary>
        public string PeriodType { get; set; }

        /// <summary>
        /// Номер периода
        /// </summary>
        public string PeriodNumber { get; set; }

        /// <summary>
        /// Тип отчета
        /// </summary>
        public string ReportType { get; set; }

        /// <summary>
        /// Номер отчета
        /// </summary>
        public string ReportNumber { get; set; }

        /// <summary>
        /// Наименование формы
        /// </summary>
        public string FormName { get; set; }

        /// <summary>
        /// Идентификатор формы
        /// </summary>
        public string FormId { get; set; }
    }
}
