/*
 * Declares the single transaction of the RPN error-message flow: an incoming first transaction
 * whose only required document is the error message.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.RPN.DocFlow.ErrorMessage
{
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// Private; the id pairs DocFlowType.ErrorMessage with the code, 1 for the one instance,
        /// which sets no signing or sign-check strategy.
        /// </summary>
        private TransactionType(string name, int code)
            : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.ErrorMessage, code))
        {
        }

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        public static readonly TransactionType ErrorMessage = new TransactionType("СообщениеОбОшибке", 1)
        {
            UserReadableDescription = "Сообщение об ошибке",
            IsOut = false,
            IsFirstTransaction = true,
            RequiredDocs = new RequiredDocs(DocumentType.ErrorMessage)
        };
    }
}
