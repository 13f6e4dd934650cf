/*
 * Defines the four transaction types of the PFR Letter doc flow. Letter is the outgoing first
 * transaction and must carry the letter, its description and the transport information, while
 * LetterApplication is not required. LetterQuittance is not marked outgoing and carries a receipt
 * confirmation. ReceiptPackageNotice finishes the flow and is answered by a hidden outgoing
 * quittance that carries the same notice document.
 */
namespace ZalneTro.Departments.PFR.DocFlow.Letter
{
    using Abstract = ZalneTro.Abstractions.Abstract;
    using ZalneTro.Abstractions.Enums;
    using ZalneTro.Abstractions.Models.RequiredDocs;
    using ZalneTro.Abstractions.TypeIds;

    /// <summary>
    /// Типы транзакций док. оборота Письмо.
    /// </summary>
    public sealed class TransactionType : Abstract.TransactionType
    {
        /// <summary>
        /// Письмо.
        /// </summary>
        public static readonly TransactionType Letter;

        /// <summary>
        /// Квитанция на письмо.
        /// </summary>
        public static readonly TransactionType LetterQuittance;

        /// <summary>
        /// Квитанция на извещение о получении пакета.
        /// </summary>
        public static readonly TransactionType ReceiptPackageNoticeQuittance;

        /// <summary>
        /// Извещение о получении пакета.
        /// </summary>
        public static readonly TransactionType ReceiptPackageNotice;

        /// <summary>
        /// Private, so the static constructor holds the only instances; each id pairs
        /// DocFlowType.Letter with the code, from 1 to 4.
        /// </summary>
        private TransactionType(string name, int code) : base(
            name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.Letter, code))
        { }

        /// <summary>
        /// ReceiptPackageNoticeQuittance (code 4) is assigned before ReceiptPackageNotice (code 3)
        /// because the latter reads it as its AnswerTransactionType and would get null otherwise.
        /// Letter uses CheckRequiredDocsType.All, so all three listed documents are required
        /// together, and it sets no answer type here.
        /// </summary>
        static TransactionType()
        {
            //Письмо
            Letter = new TransactionType("письмо", 1)
            {
                IsOut = true,
                IsFirstTransaction = true,
                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.All,
                    new[]
                    {
                        DocumentType.Letter,
                        DocumentType.LetterDescription,
                        DocumentType.TransportInformation
                    }
                    )
            };

            //Письмо - Квитанция
            LetterQuittance = new TransactionType("письмоКвитанция", 2)
            {
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptConfirmation)
            };

            //Извещение о получении пакета - Квитанция
            ReceiptPackageNoticeQuittance = new TransactionType("извещениеОПолученииПакетаКвитанция", 4)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptPackageNotice)
            };

            //Извещение о получении пакета
            ReceiptPackageNotice = new TransactionType("извещениеОПолученииПакета", 3)
            {
                AnswerTransactionType = ReceiptPackageNoticeQuittance,
                Finished = true,
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptPackageNotice)
            };
        }
    }
}
