/*
 * Defines the eight transaction types of the PFR Document flow as static singletons. Each one is
 * tagged with the Document flow and a numeric code through RegulationsTypeId, and each lists the
 * Document.DocumentType values it must carry. DocumentPFR is the outgoing first transaction that
 * opens an exchange. Each incoming type with a reply points through AnswerTransactionType at the
 * outgoing, user-hidden notice sent back. The constructor is private, so no instances exist beyond
 * these fields.
 */
namespace ZalneTro.Departments.PFR.DocFlow.Document
{
    using Abstractions.Abstract;
    using Abstractions.Enums;
    using Abstractions.Models.RequiredDocs;
    using Abstractions.TypeIds;

    /// <summary>
    /// Тип транзакции
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// Документ ПФР
        /// </summary>
        public static readonly TransactionType DocumentPFR;

        /// <summary>
        /// Подтверждение оператора
        /// </summary>
        public static readonly TransactionType OperatorConfirmation;

        /// <summary>
        /// Уведомление извещение
        /// </summary>
        public static readonly TransactionType NotificationNotice;

        /// <summary>
        /// Уведомление о доставке
        /// </summary>
        public static readonly TransactionType DeliveryNotification;

        /// <summary>
        /// Результат извещение
        /// </summary>
        public static readonly TransactionType ProcessingResultNotice;

        /// <summary>
        /// Результат обработки
        /// </summary>
        public static readonly TransactionType ProcessingResult;

        /// <summary>
        /// Уведомление о невозможности доставки извещение
        /// </summary>
        public static readonly TransactionType ReceiptNonDeliveryNotice;

        /// <summary>
        /// Уведомление о невозможности доставки
        /// </summary>
        public static readonly TransactionType NonDeliveryNotice;

        /// <summary>
        /// Создает экземпляр типа транзакции
        /// </summary>
        /// <param name="name">Наименование</param>
        /// <param name="code">Код</param>
        private TransactionType(string name, int code)
            : base(name, new RegulationsTypeId<DocFlowType>(DocFlow.DocFlowType.Document, code))
        {
        }

        /// <summary>
        /// Creation order matters here. An answer type must be assigned before the type that
        /// references it, because a static readonly field read earlier in this constructor is still
        /// null. That is why code 4 is built before code 3, 6 before 5, and 9 before 8.
        /// </summary>
        static TransactionType()
        {
            // This is the only type flagged IsFirstTransaction. Its RequiredDocs pairs an AllExist
            // set of report, service document and certificate with a nested Any set of package
            // inventory, encryption certificate and description.
            DocumentPFR = new TransactionType("ДокументПФР", 1)
            {
                IsOut = true,
                IsFirstTransaction = true,
                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.AllExist,
                    new[]
                    {
                        DocumentType.ReportPFR,
                        DocumentType.DocumentPFR,
                        DocumentType.SertificatePFR
                    },
                    new RequiredDocs(
                        CheckRequiredDocsType.Any,
                        new[]
                        {
                            DocumentType.PackageInventoryPFR,
                            DocumentType.EncryptionCertificate,
                            DocumentType.Description
                        })
                )
            };

            // An incoming confirmation with a single required document and no
            // AnswerTransactionType, unlike the other three incoming types in this flow.
            OperatorConfirmation = new TransactionType("ПодтверждениеОператора", 2)
            {
                RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation)
            };

            // An outgoing reply hidden from the user, used as the answer to DeliveryNotification.
            // It requires the same DeliveryNotification document as the incoming type it answers.
            NotificationNotice = new TransactionType("УведомлениеИзвещение", 4)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(DocumentType.DeliveryNotification)
            };

            // The incoming delivery notice. Its answer is the NotificationNotice assigned just
            // above.
            DeliveryNotification = new TransactionType("УведомлениеОДоставке", 3)
            {
                AnswerTransactionType = NotificationNotice,
                RequiredDocs = new RequiredDocs(DocumentType.DeliveryNotification)
            };
            // An outgoing reply hidden from the user, used as the answer to ProcessingResult. It
            // has the identical five-document AllExist set, so the reply carries the same document
            // kinds as the result it acknowledges.
            ProcessingResultNotice = new TransactionType("РезультатОбработкиИзвещение", 6)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.AllExist,
                    new[]
                    {
                        DocumentType.ChekingResult,
                        DocumentType.ErrorsNotification,
                        DocumentType.ConsiderationResult,
                        DocumentType.RefusalNotification,
                        DocumentType.Attachment
                    })
            };
            // This is the only type in this flow marked Finished. Its set includes
            // ErrorsNotification and RefusalNotification, both flagged IsAlwaysError in
            // Document.DocumentType.
            ProcessingResult = new TransactionType("РезультатОбработки", 5)
            {
                AnswerTransactionType = ProcessingResultNotice,
                Finished = true,
                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.AllExist,
                    new[]
                    {
                        DocumentType.ChekingResult,
                        DocumentType.ErrorsNotification,
                        DocumentType.ConsiderationResult,
                        DocumentType.RefusalNotification,
                        DocumentType.Attachment
                    })
            };

            // An outgoing reply hidden from the user, used as the answer to NonDeliveryNotice.
            // Both types require only DeliveryErrorNotification.
            ReceiptNonDeliveryNotice = new TransactionType("УведомлениеОНевозможностиДоставкиИзвещение", 9)
            {
                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.AllExist,
                    new[]
                    {
                        DocumentType.DeliveryErrorNotification
                    }),
                IsOut = true,
                IsHideForUser = true
            };

            // The incoming non-delivery notice, answered by the ReceiptNonDeliveryNotice assigned
            // just above.
            NonDeliveryNotice = new TransactionType("УведомлениеОНевозможностиДоставки", 8)
            {
                AnswerTransactionType = ReceiptNonDeliveryNotice,
                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.AllExist,
                    new[]
                    {
                        DocumentType.DeliveryErrorNotification
                    })
            };
        }
    }
}
