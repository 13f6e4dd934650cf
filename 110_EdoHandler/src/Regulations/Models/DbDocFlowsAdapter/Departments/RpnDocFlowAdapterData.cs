namespace EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments
{
    /// <summary>
    /// Класс, содержащий информацию о документообороте, специфичном для РПН
    /// </summary>
    public class RpnDocFlowAdapterData
    {
        /// <summary>
        /// Рпн-код
        /// </summary>
        public string RpnCode { get; set; }

        /// <summary>
        /// Имя группы
        /// </summary>
        public string GroupName { get; set; }
    }
}
