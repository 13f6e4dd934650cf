/*
 * Declares the transaction types of the PFR ReportEfs flow as static singletons, keyed by the
 * ReportEfs flow and a numeric code. Apart from the first one, they share names and codes with
 * Document.TransactionType, but they add per-document crypto strategies and user-readable
 * descriptions. Each strategy dictionary maps a ReportEfs.DocumentType to a Chooser built from a
 * SignType or EncryptionType value. All outgoing types (IsOut) carry a signing map, and the
 * incoming ones other than OperatorConfirmation carry a decryption map. A document type missing
 * from a map simply has no entry for that step in that transaction type.
 */
namespace ZalneTro.Departments.PFR.DocFlow.ReportEfs
{
    using System.Collections.Generic;
    using Abstractions.Abstract;
    using Abstractions.Enums;
    using Abstractions.Models.RequiredDocs;
    using Abstractions.Strategy.CheckSign;
    using Abstractions.Strategy.Decrypt;
    using Abstractions.Strategy.Encrypt;
    using Abstractions.Strategy.Sign;
    using Abstractions.TypeIds;
    using Helpers.Abstractions.Choosers;

    /// <summary>
    /// Тип транзакции
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// Отчет
        /// </summary>
        public static readonly TransactionType ReportEfs;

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
            : base(name, new RegulationsTypeId<DocFlowType>(DocFlow.DocFlowType.ReportEfs, code))
        {
        }


        /// <summary>
        /// Creation order follows the same rule as in the Document flow. Each answer notice must be
        /// assigned before the incoming type whose AnswerTransactionType reads it, or that property
        /// would receive null. Hence codes 4, 3, 6, 5, 9 and 8 are built in that order.
        /// </summary>
        static TransactionType()
        {
            // This is the first outgoing transaction. ReportEfs is signed as Xml, while the
            // encryption certificate gets a detached PKCS#7 signature, and CheckSign repeats
            // exactly these two pairs. Only ReportEfs is both encrypted and decrypted, each time
            // with Pkcs7Der. SertificatePFR and the documents of the nested Any group appear in
            // none of the four maps.
            ReportEfs = new TransactionType("ОтчетЕФС", 1)
            {
                IsOut = true,
                IsFirstTransaction = true,
                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.AllExist,
                    new[]
                    {
                        DocumentType.ReportEfs,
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
                ),
                SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                {
                    [DocumentType.ReportEfs] = new Chooser<SignType, ISign>(SignType.Xml),
                    [DocumentType.EncryptionCertificate] = new Chooser<SignType, ISign>(SignType.DetachedPkcs7)
                },
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    [DocumentType.ReportEfs] = new Chooser<SignType, ICheckSign>(SignType.Xml),
                    [DocumentType.EncryptionCertificate] = new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                },
                EncryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IEncrypt>>
                {
                    [DocumentType.ReportEfs] = new Chooser<EncryptionType, IEncrypt>(EncryptionType.Pkcs7Der)
                },
                DecryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>
                {
                    [DocumentType.ReportEfs] = new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der)
                },
                UserReadableDescription = "Отчет"
            };

            // An incoming confirmation. Its single document only gets a detached PKCS#7 signature
            // check; there is no decryption map and no AnswerTransactionType.
            OperatorConfirmation = new TransactionType("ПодтверждениеОператора", 2)
            {
                RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation),
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    [DocumentType.OperatorConfirmation] = new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                },
                UserReadableDescription = "Подтверждение оператора"
            };

            // An outgoing reply hidden from the user, used as the answer to DeliveryNotification.
            // It signs and checks the DeliveryNotification document with detached PKCS#7 and has
            // no encryption map, so that document is sent signed but not encrypted.
            NotificationNotice = new TransactionType("УведомлениеИзвещение", 4)
            {
                IsOut = true, 
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(DocumentType.DeliveryNotification),    
                UserReadableDescription = "Уведомление извещение",
                SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                {
                    [DocumentType.DeliveryNotification] = new Chooser<SignType, ISign>(SignType.DetachedPkcs7)
                },
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    [DocumentType.DeliveryNotification] = new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                }
            };

            // The incoming delivery notice. Its DeliveryNotification document is only decrypted
            // with Pkcs7Der and has no signature-check map; the reply goes out as
            // NotificationNotice.
            DeliveryNotification = new TransactionType("УведомлениеОДоставке", 3)
            {
                AnswerTransactionType = NotificationNotice,
                RequiredDocs = new RequiredDocs(DocumentType.DeliveryNotification),                
                DecryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>
                {
                    [DocumentType.DeliveryNotification] = new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der)
                },
                UserReadableDescription = "Уведомление о доставке"
            };

            // An outgoing reply hidden from the user, used as the answer to ProcessingResult. Of
            // its five required documents, four get detached PKCS#7 sign and check entries.
            // Attachment is required but appears in neither map.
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
                    }),                
                SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                {
                    [DocumentType.ChekingResult] = new Chooser<SignType, ISign>(SignType.DetachedPkcs7),
                    [DocumentType.ErrorsNotification] = new Chooser<SignType, ISign>(SignType.DetachedPkcs7),
                    [DocumentType.ConsiderationResult] = new Chooser<SignType, ISign>(SignType.DetachedPkcs7),
                    [DocumentType.RefusalNotification] = new Chooser<SignType, ISign>(SignType.DetachedPkcs7)
                },
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    [DocumentType.ChekingResult] = new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7),
                    [DocumentType.ErrorsNotification] = new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7),
                    [DocumentType.ConsiderationResult] = new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7),
                    [DocumentType.RefusalNotification] = new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                },
                UserReadableDescription = "Результат извещение"
            };

            // This is the only type in this flow marked Finished. Every one of its five required
            // documents, Attachment included, is decrypted with Pkcs7Der, and it has no signature
            // maps. The answer is ProcessingResultNotice, assigned just above.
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
                    }),                
                UserReadableDescription = "Результат обработки",
                DecryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>
                {
                    [DocumentType.ChekingResult] = new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der),
                    [DocumentType.ErrorsNotification] = new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der),
                    [DocumentType.ConsiderationResult] = new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der),
                    [DocumentType.RefusalNotification] = new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der),
                    [DocumentType.Attachment] = new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der)
                }
            };

            // An outgoing reply hidden from the user, used as the answer to NonDeliveryNotice. It
            // signs and checks DeliveryErrorNotification with detached PKCS#7, the same pattern as
            // the other outgoing notices.
            ReceiptNonDeliveryNotice = new TransactionType("УведомлениеОНевозможностиДоставкиИзвещение", 9)
            {                
                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.AllExist,
                    new[]
                    {
                        DocumentType.DeliveryErrorNotification
                    }),
                SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                {
                    [DocumentType.DeliveryErrorNotification] = new Chooser<SignType, ISign>(SignType.DetachedPkcs7)
                },
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    [DocumentType.DeliveryErrorNotification] = new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                },
                IsOut = true,
                IsHideForUser = true,
                UserReadableDescription = "Уведомление извещение"
            };

            // The incoming non-delivery notice, answered by ReceiptNonDeliveryNotice. Its
            // decryption entries use Pkcs7Der, like the other incoming types that carry a
            // decryption map.
            NonDeliveryNotice = new TransactionType("УведомлениеОНевозможностиДоставки", 8)
            {
                AnswerTransactionType = ReceiptNonDeliveryNotice,
                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.AllExist,
                    new[]
                    {
                        DocumentType.DeliveryErrorNotification
                    }),
                UserReadableDescription = "Уведомление о невозможности доставки",
                DecryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>
                {
                    [DocumentType.DeliveryErrorNotification] = new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der),
                    [DocumentType.Attachment] = new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der)
                }
            };
        }
    }
}
