/*
 * Defines the six transaction types of the Report doc flow as shared read-only instances. Each is
 * identified by DocFlowType.Report plus a numeric code. Each one lists the documents it must carry
 * and, per document type, which strategies check signatures, decrypt, encrypt or sign. The static
 * constructor builds them in a fixed order, so that a type naming an answer transaction points at
 * an instance that already exists. Every chooser in these maps is built from
 * SignType.DetachedPkcs7 or EncryptionType.Pkcs7Der.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Abstractions.Strategy.Encrypt;
using ZalneTro.Abstractions.Strategy.Sign;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Departments.CYROVEL.DocFlow.Report
{
    /// <summary>
    /// The six fields are assigned only in the static constructor, so every caller shares the same
    /// instances. Unqualified Report here is a transaction type, while DocumentType.Report in the
    /// maps below is a separate document-type member.
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// Отчетность
        /// </summary>
        public static readonly TransactionType Report;

        /// <summary>
        /// Извещение о получении
        /// </summary>
        public static readonly TransactionType ReportNotice;

        /// <summary>
        /// Извещение о получении уведомления
        /// </summary>
        public static readonly TransactionType ProtocolNotice;

        /// <summary>
        /// Протокол
        /// </summary>
        public static readonly TransactionType Protocol;

        /// <summary>
        /// Извещение ПДО
        /// </summary>
        public static readonly TransactionType ConfirmationQuittance;

        /// <summary>
        /// Подтверждение оператора
        /// </summary>
        public static readonly TransactionType Confirmation;

        /// <summary>
        /// The constructor is private, so no instances exist beyond the six below. The id pairs
        /// DocFlowType.Report with the given code; for example, Protocol gets (Report, 3). The
        /// codes 1 to 6 are each used once, but they do not follow declaration or creation order.
        /// </summary>
        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Report, code)) {}

        /// <summary>
        /// Statement order matters here. ProtocolNotice (code 4) is created before Protocol (code
        /// 3), and ConfirmationQuittance (code 6) before Confirmation (code 5). This is because
        /// AnswerTransactionType copies the field's current value at that moment. Swapping either
        /// pair would store null as the answer type.
        /// </summary>
        static TransactionType()
        {
            // Report is the outgoing first transaction of the flow. RequiredDocs uses
            // CheckRequiredDocsType.Any over Report and ReportDescription. It is the only type
            // here with all four strategy maps, keyed on Report and Application. Each map is
            // wrapped in a ReadOnlyDictionary, so the shared instance cannot be changed through
            // it.
            Report = new TransactionType("отчет", 1)
            {
                IsOut = true,
                IsFirstTransaction = true,
                UserReadableDescription = "Отчетность",
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Any, new[] { DocumentType.Report, DocumentType.ReportDescription }),
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    { DocumentType.Report, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                    { DocumentType.Application, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) }
                }),
                DecryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>
                {
                    { DocumentType.Report, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
                    { DocumentType.Application, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) }
                }),
                EncryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IEncrypt>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IEncrypt>>
                {
                    { DocumentType.Report, new Chooser<EncryptionType, IEncrypt>(EncryptionType.Pkcs7Der) },
                    { DocumentType.Application, new Chooser<EncryptionType, IEncrypt>(EncryptionType.Pkcs7Der) }
                }),
                SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                {
                    { DocumentType.Report, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) },
                    { DocumentType.Application, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) }
                })
            };

            // ReportNotice sets neither IsOut nor IsFirstTransaction. It requires a single
            // ReceiptNotice document. It has only the check-sign and decrypt maps; no encrypt or
            // sign map is set.
            ReportNotice = new TransactionType("отчетИзвещение", 2)
            {
                UserReadableDescription = "Извещение о получении",
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    { DocumentType.ReceiptNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) }
                }),
                DecryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>
                {
                    { DocumentType.ReceiptNotice, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) }
                })
            };

            // ProtocolNotice is outgoing and hidden from the user, and Protocol names it as its
            // answer type. RequiredDocs accepts either ReceiptNotice or ReceiptNotice2 under the
            // Any rule. It carries check-sign and sign maps for both documents, but no encrypt or
            // decrypt map.
            ProtocolNotice = new TransactionType("протоколИзвещение", 4)
            {
                IsOut = true,
                IsHideForUser = true,
                UserReadableDescription = "Извещение о получении уведомления",
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Any, new[] { DocumentType.ReceiptNotice, DocumentType.ReceiptNotice2 }),
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    { DocumentType.ReceiptNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                    { DocumentType.ReceiptNotice2, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) }
                }),
                SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                {
                    { DocumentType.ReceiptNotice, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) },
                    { DocumentType.ReceiptNotice2, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) }
                })
            };

            // Protocol is marked Finished, and its answer is ProtocolNotice. RequiredDocs uses
            // CheckRequiredDocsType.Single over four notification document types. The check-sign
            // and decrypt maps have six keys: those four plus AcceptanceForProcessing and
            // RefusalNotification. No sign or encrypt map is set.
            Protocol = new TransactionType("протокол", 3)
            {
                AnswerTransactionType = ProtocolNotice,
                UserReadableDescription = "Протокол",
                Finished = true,
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Single, new[] {
                    DocumentType.FormatMismatchNotification,
                    DocumentType.RejectionNotification, 
                    DocumentType.ClarificationNotification,
                    DocumentType.AcceptanceForProcessingNotification }),
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    { DocumentType.FormatMismatchNotification, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                    { DocumentType.RejectionNotification, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                    { DocumentType.ClarificationNotification, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                    { DocumentType.AcceptanceForProcessingNotification, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                    { DocumentType.AcceptanceForProcessing, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                    { DocumentType.RefusalNotification, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) }
                }),
                DecryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>
                {
                    { DocumentType.FormatMismatchNotification, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
                    { DocumentType.RejectionNotification, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
                    { DocumentType.ClarificationNotification, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
                    { DocumentType.AcceptanceForProcessingNotification, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
                    { DocumentType.AcceptanceForProcessing, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
                    { DocumentType.RefusalNotification, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) }
                })
            };

            // ConfirmationQuittance is outgoing and hidden from the user, and Confirmation names
            // it as its answer type. It requires one OperatorConfirmation document, and it only
            // has check-sign and sign maps, both for that document.
            ConfirmationQuittance = new TransactionType("подтверждениеКвитанция", 6)
            {
                IsOut = true,
                IsHideForUser = true,
                UserReadableDescription = "Извещение ПДО",
                RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation),
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    { DocumentType.OperatorConfirmation, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) }
                }),
                SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                {
                    { DocumentType.OperatorConfirmation, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) }
                })
            };

            // Confirmation is the incoming operator confirmation, answered by
            // ConfirmationQuittance. It requires an OperatorConfirmation document, like its
            // answer. It has check-sign, decrypt and sign maps for that document, but no encrypt
            // map.
            Confirmation = new TransactionType("подтверждение", 5)
            {
                AnswerTransactionType = ConfirmationQuittance,
                UserReadableDescription = "Подтверждение оператора",
                RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation),
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    { DocumentType.OperatorConfirmation, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) }
                }),
                DecryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>
                {
                    { DocumentType.OperatorConfirmation, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) }
                }),
                SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                {
                    { DocumentType.OperatorConfirmation, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) }
                })
            };
        }
    }
}
