using EdoHandler.Regulations.Enums.Departments.Fss;
using EdoHandler.Regulations.Enums.Standard;

namespace EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments
{
    /// <summary>
    /// Класс, содержащий информацию о документообороте, специфичном для Фонда Социального страхования
    /// </summary>
    public class FssDocFlowAdapterData
    {
        /// <summary>
        ///     РНС
        /// </summary>
        public string Rns { get; set; }

        /// <summary>
        ///     Группа
        /// </summary>
        public FssGroups Group { get; set; }

        /// <summary>
        ///     QПС
        /// </summary>
        public string Kp { get; set; }

        /// <summary>
        ///     СНИЛС
        /// </summary>
        public string PersonSnils { get; set; }

        /// <summary>
        ///     Номер больничного
        /// </summary>
        public string SickLeaveNumber { get; set; }

        /// <summary>
        ///     Действие с больничным
        /// </summary>
        public SickLeaveActionTypes SickLeaveAction { get; set; }

        /// <summary>
        ///     Тип главного документа
        /// </summary>
        public int MainDocumentType { get; set; }

        /// <summary>
        ///     Идентификатор сообщения
        /// </summary>
        public string IdMessage { get; set; }
    }
}
