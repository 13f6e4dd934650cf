/*
 * Lists the document types of the Cbr InformationCbr doc flow as static instances. The private
 * constructor keys each code to DocFlowType.InformationCbr, so instances are created only inside
 * this class.
 */
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.Cbr.DocFlow.InformationCbr
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        #region Статические поля и методы

        public static readonly DocumentType InformationCbr = new DocumentType("СведенияЦБ", 1);

        public static readonly DocumentType Description = new DocumentType("Описание", 2);

        /// <summary>
        /// The only type here flagged IsConfirmationOperator; the ConfirmationSOS transaction
        /// requires it.
        /// </summary>
        public static readonly DocumentType OperatorConfirmation =
            new DocumentType("ПодтверждениеОператора", 3)
                {IsConfirmationOperator = true};

        /// <summary>
        /// Required by both reception-result transactions, codes 3 and 4.
        /// </summary>
        public static readonly DocumentType ReceptionResult = new DocumentType("РезультатПриема",
            4);

        /// <summary>
        /// Required by both processing-result transactions, codes 5 and 6.
        /// </summary>
        public static readonly DocumentType Protocol = new DocumentType("Протокол", 5);

        public static readonly DocumentType Archive = new DocumentType("Архив", 6);

        public static readonly DocumentType ArchiveXLSM = new DocumentType("Архив XLSM", 7);

        public static readonly DocumentType ArchiveDescription =
            new DocumentType("ОписаниеСведений", 8);

        #endregion

        #region Конструкторы

        private DocumentType(string name, int code) : base(name,
            new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.InformationCbr, code))
        {
            
        }
        #endregion
    }
}
