/*
 * Defines the two document kinds of the RPN error-message flow as fixed static instances, each
 * tied to DocFlowType.ErrorMessage by a numeric code.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.RPN.DocFlow.ErrorMessage
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        /// <summary>
        /// Private, so ErrorMessage (code 1) and ErrorDescriptionPackage (code 2) are the only
        /// instances, and only ErrorMessage is flagged IsAlwaysError.
        /// </summary>
        private DocumentType(string name, int code) :
            base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.ErrorMessage, code))
        {
        }

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        public static readonly DocumentType ErrorMessage = new DocumentType("сообщениеОбОшибке", 1)
        {
            IsAlwaysError = true,
            UserReadableDescription = "Сообщение об ошибке"
        };

        /// <summary>
        /// Описание ошибочного пакета
        /// </summary>
        public static readonly DocumentType ErrorDescriptionPackage = new DocumentType("описаниеОшибочногоПакета", 2)
        {
            UserReadableDescription = "Описание Ошибочного Пакета"
        };
    }
}
