/*
 * Defines the single transaction of the Cbr package-processing-error flow. Report is marked both
 * IsFirstTransaction and Finished, requires the ErrorMessage document, and is not marked IsOut.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.Cbr.DocFlow.PackageProcessingError
{
    /// <summary>
    ///     Перечень транзакций жизненного цикла документа
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        #region Статические поля и методы

        /// <summary>
        ///     Сообщение об ошибке
        /// </summary>
        public static readonly TransactionType Report = new TransactionType("СообщениеОбОшибке", 1)
        {
            IsFirstTransaction = true,
            Finished = true,
            RequiredDocs = new RequiredDocs(DocumentType.ErrorMessage)
        };

        #endregion

        #region Конструкторы

        /// <summary>
        /// Codes are paired with DocFlowType.PackageProcessingError, the same parent as this
        /// namespace's DocumentType.
        /// </summary>
        private TransactionType(string name, int code) : base(name,
            new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.PackageProcessingError, code))
        {
        }

        #endregion
    }
}
