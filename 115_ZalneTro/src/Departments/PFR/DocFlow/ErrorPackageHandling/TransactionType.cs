/*
 * Defines the single transaction of the PFR error-package-handling doc flow: an error notification
 * that both opens and finishes the flow and must carry the ErrorDescription document, whose type
 * is marked IsAlwaysError.
 */
namespace ZalneTro.Departments.PFR.DocFlow.ErrorPackageHandling
{
    using Abstract = ZalneTro.Abstractions.Abstract;
    using ZalneTro.Abstractions.Models.RequiredDocs;
    using ZalneTro.Abstractions.TypeIds;

    /// <summary>
    /// Типы транзакций док. оборота Ошибка обработки пакета.
    /// </summary>
    public sealed class TransactionType : Abstract.TransactionType
    {
        /// <summary>
        /// Уведомление об ошибке.
        /// </summary>
        public static readonly TransactionType ErrorNotification = new("уведомлениеОбОшибке", 1)
        {
            IsFirstTransaction = true,
            Finished = true,
            RequiredDocs = new RequiredDocs(DocumentType.ErrorDescription),
            UserReadableDescription = "Уведомление об ошибке"
        };

        /// <summary>
        /// Private, so ErrorNotification, with code 1, is the only instance.
        /// </summary>
        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.ErrorPackageHandling, code))
        { }
    }
}
