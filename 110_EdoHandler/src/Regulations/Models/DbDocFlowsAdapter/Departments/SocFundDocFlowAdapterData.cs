using EdoHandler.Regulations.Enums.Departments.SocFund;

namespace EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments
{
    /// <summary>
    /// Класс, содержащий информацию о документообороте, специфичном для Фонда Социального страхования
    /// </summary>
    public class SocFundDocFlowAdapterData
    {
        /// <summary>
        ///     Регистрационный номер страхователя в ФСС
        /// </summary>
        public string Rns { get; set; }

        /// <summary>
        ///     Группа
        /// </summary>
        public SocFundGroups Group { get; set; }
    }
}
