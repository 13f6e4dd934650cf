using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.CYROVEL.DocFlow
{
    /// <summary>
    /// Cyrovel document flows. Codes are not in declaration order (Mailing is 3, Report is 4), so
    /// look up flows by code, never by position.
    /// </summary>
    public sealed class DocFlowType : Abstractions.Abstract.DocFlowType
    {
        /// <summary>
        /// Every Cyrovel flow passes the same "Стат:1.0" string to the base. Codes only need to be
        /// unique under DepartmentType.Cyrovel.
        /// </summary>
        private DocFlowType(string name, int code) :
            base(name, new RegulationsTypeId<Abstractions.Abstract.DepartmentType>(DepartmentType.Cyrovel, code), "Стат:1.0")
        {
        }

        /// <summary>
        /// Письмо Респонденту
        /// </summary>
        public static readonly DocFlowType LetterRespondent = new DocFlowType("письмоРеспондент", 1) 
        { 
            IsOut = true,
            UserReadableDescription = "Письмо в Росстат"
        };

        /// <summary>
        /// Письмо Органа ФСГС
        /// </summary>
        public static readonly DocFlowType LetterAgencyFSGS =
            new DocFlowType("письмоОрганФСГС", 2)
            {
                UserReadableDescription = "Письмо из Росстат"
            };

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Отчет ФСГС
        /// </summary>
        public static readonly DocFlowType Report = new DocFlowType("отчетСтат", 4) 
        { 
            IsOut = true,
            UserReadableDescription = "Отчетность"
        };

        /// <summary>
        /// IsOut is not set, so it keeps the base default, as LetterAgencyFSGS does.
        /// </summary>
        public static readonly DocFlowType Mailing = new DocFlowType("рассылка", 3)
        {
            UserReadableDescription = "Расслка"
        };

        /// <summary>
        /// Ошибка обработки пакета
        /// </summary>
        public static readonly DocFlowType PacketProcessingError = new DocFlowType("ОшибкаОбработкиПакета", 5)
        {
            UserReadableDescription = "Сообщение об ошибке",
            IsAlwaysErrorDocFlow = true
        };
    }
}
