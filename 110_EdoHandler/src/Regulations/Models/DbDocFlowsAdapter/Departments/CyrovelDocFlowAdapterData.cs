using EdoHandler.Regulations.Enums.Departments.CYROVEL;

namespace EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments
{
    /// <summary>
    /// Класс, содержащий информацию о документообороте, специфичном для Росстата
    /// </summary>
    public class CyrovelDocFlowAdapterData
    {
        /// <summary>
        ///     ТОГС
        /// </summary>
        public string Togs { get; set; }

        /// <summary>
        ///     Код предприятия по классификатору ОКПО
        /// </summary>
        public string Okpo { get; set; }

        /// <summary>
        ///     Код формы документа в формате ОК 011 93
        /// </summary>
        public string Okud { get; set; }

        /// <summary>
        ///     Группа документов
        /// </summary>
        public CyrovelGroups Group { get; set; }
    }
}
