/*
 * Declares the transaction types of the InformationCbr doc flow as static instances, each naming
 * the documents it requires and flags such as IsFirstTransaction, IsOut, IsHideForUser and
 * Finished. The outgoing InformationCB (code 1) opens the flow with an Archive document. Results 3
 * and 5, which are not marked IsOut, point through AnswerTransactionType to the hidden outgoing
 * replies 4 and 6, and result 5 is the one marked Finished. Static field initializers run in
 * textual order, so each reply is declared above the result that names it; moving it below would
 * leave AnswerTransactionType null.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.Cbr.DocFlow.InformationCbr
{
    /// <summary>
    ///     Перечень транзакций жизненного цикла документа
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        #region Статические поля и методы

        /// <summary>
        ///     Сведения ЦБ
        /// </summary>
        public static readonly TransactionType InformationCB = new TransactionType("СведенияНП", 1)
        {
            IsFirstTransaction = true,
            IsOut = true,
            RequiredDocs = new RequiredDocs(DocumentType.Archive)
        };

        /// <summary>
        ///     Подтверждение СОС
        /// </summary>
        public static readonly TransactionType ConfirmationSOS = new TransactionType("ПодтверждениеСОС", 2)
        {
            RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation)
        };

        /// <summary>
        ///     Результат приема подтверждения (о выдаче подтверждения передачи - (о выдаче подтверждения))
        /// </summary>
        public static readonly TransactionType ResultReceivingInformation =
            new TransactionType("РезультатПриемаПодтверждение", 4)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(DocumentType.ReceptionResult)
            };

        /// <summary>
        ///     Результат приема сведений
        /// </summary>
        public static readonly TransactionType ResultAcceptInformationCB = new TransactionType("РезультатПриемаСведенияЦБ", 3)
        {
            AnswerTransactionType = ResultReceivingInformation,
            RequiredDocs = new RequiredDocs(DocumentType.ReceptionResult)
        };

        /// <summary>
        ///     Результат обработки подтверждения
        /// </summary>
        public static readonly TransactionType ProcessingResultConfirmation =
            new TransactionType("РезультатОбработкиПодтверждение", 6)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(DocumentType.Protocol)
            };

        /// <summary>
        ///     Результат обработки сведений
        /// </summary>
        public static readonly TransactionType ResultProcessingInformationCB =
            new TransactionType("РезультатОбработкиСведенияЦБ", 5)
            {
                AnswerTransactionType = ProcessingResultConfirmation,
                Finished = true,
                RequiredDocs = new RequiredDocs(DocumentType.Protocol)
            };

        #endregion

        #region Конструкторы

        /// <summary>
        /// The private constructor limits instances to those declared above. Each code is paired
        /// with DocFlowType.InformationCbr through RegulationsTypeId. Code 2, ConfirmationSOS, is
        /// the one step requiring the OperatorConfirmation document.
        /// </summary>
        private TransactionType(string name, int code) : base(name,
            new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.InformationCbr, code))
        {
        }

        #endregion
    }
}
