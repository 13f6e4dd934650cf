/*
 * Defines the six transaction types of the PFR Information doc flow and links them into request
 * and answer pairs. Information is the outgoing first transaction. Protocol and
 * ReceiptPackageNotice are not marked outgoing, and each names a hidden outgoing quittance as its
 * answer that requires the same document as the transaction it answers. ReceiptPackageNotice also
 * ends the flow. The static constructor assigns all six fields in an order that builds each answer
 * before the transaction that refers to it.
 */
namespace ZalneTro.Departments.PFR.DocFlow.Information
{
    using Abstract = ZalneTro.Abstractions.Abstract;
    using ZalneTro.Abstractions.Enums;
    using ZalneTro.Abstractions.Models.RequiredDocs;
    using ZalneTro.Abstractions.TypeIds;

    /// <summary>
    /// Типы транзакций док. оборота Сведения ПФР.
    /// </summary>
    public sealed class TransactionType : Abstract.TransactionType
    {
        /// <summary>
        /// Сведения.
        /// </summary>
        public static readonly TransactionType Information;

        /// <summary>
        /// Подтверждение получения.
        /// </summary>
        public static readonly TransactionType ReceiptConfirmation;

        /// <summary>
        /// Квитанция на протокол.
        /// </summary>
        public static readonly TransactionType ProtocolQuittance;

        /// <summary>
        /// Протокол.
        /// </summary>
        public static readonly TransactionType Protocol;

        /// <summary>
        /// Квитанция на извещение о получении пакета.
        /// </summary>
        public static readonly TransactionType ReceiptPackageNoticeQuittance;

        /// <summary>
        /// Извещение о получении пакета.
        /// </summary>
        public static readonly TransactionType ReceiptPackageNotice;

        /// <summary>
        /// Private, so only the static constructor makes instances; the id combines
        /// DocFlowType.Information with the code, which is distinct for each of the six
        /// transactions, 1 to 6.
        /// </summary>
        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.Information, code)) { }

        /// <summary>
        /// Creation order differs from code order: ProtocolQuittance (4) is built before Protocol
        /// (3), and ReceiptPackageNoticeQuittance (6) before ReceiptPackageNotice (5). Each answer
        /// field is null until assigned, so reading it earlier would store null as
        /// AnswerTransactionType. Information's RequiredDocs puts InformationDescription next to a
        /// nested group checked with CheckRequiredDocsType.OneOf over nine pack and registry types,
        /// from PackADV to PackNPF. ReceiptConfirmation sets neither an answer type nor IsOut.
        /// </summary>
        static TransactionType()
        {
            //Сведения
            Information = new TransactionType("сведения", 1)
            {
                IsFirstTransaction = true,
                IsOut = true,
                RequiredDocs = new RequiredDocs(
                    DocumentType.InformationDescription,
                    new RequiredDocs(CheckRequiredDocsType.OneOf,
                        new[]
                        {
                            DocumentType.PackADV,
                            DocumentType.PackIS,
                            DocumentType.PackDSV,
                            DocumentType.RegistryDSV,
                            DocumentType.PackZPF,
                            DocumentType.PackZVUK,
                            DocumentType.PackRSV,
                            DocumentType.PackSVV,
                            DocumentType.PackNPF
                        }
                    )
                )
            };

            //Подтверждение получения
            ReceiptConfirmation = new TransactionType("подтверждениеПолучения", 2)
            {
                RequiredDocs = new(DocumentType.ReceiptConfirmation)
            };

            //Протокол - Квитанция
            ProtocolQuittance = new TransactionType("протоколКвитанция", 4)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new(DocumentType.Protocol)
            };

            //Протокол
            Protocol = new TransactionType("протокол", 3)
            {
                AnswerTransactionType = ProtocolQuittance,
                RequiredDocs = new(DocumentType.Protocol)
            };

            //Извещение о получении пакета - Квитанция
            ReceiptPackageNoticeQuittance = new TransactionType("извещениеОПолученииПакетаКвитанция", 6)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new(DocumentType.ReceiptPackageNotice)
            };

            //Извещение о получении пакета
            ReceiptPackageNotice = new TransactionType("извещениеОПолученииПакета", 5)
            {
                AnswerTransactionType = ReceiptPackageNoticeQuittance,
                Finished = true,
                RequiredDocs = new(DocumentType.ReceiptPackageNotice)
            };
        }
    }
}
