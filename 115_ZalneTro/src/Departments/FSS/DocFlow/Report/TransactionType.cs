/*
 * Builds the catalogue of transaction kinds for the FSS report flow. Each kind is one static
 * instance with a code under DocFlowType.Report, and each is set up with its required documents
 * and per-document maps that pick a sign, signature-check, encryption or decryption method through
 * a Chooser keyed by SignType or EncryptionType. A document type missing from a map has no entry
 * for that step. The static constructor builds all six instances in one fixed order, because two
 * of them point to reply transactions through AnswerTransactionType.
 */
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Abstractions.Strategy.Encrypt;
using ZalneTro.Abstractions.Strategy.Sign;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Departments.FSS.DocFlow.Report
{
    /// <summary>
    /// The constructor is private, so the static fields below are the only instances of this type.
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        #region Приёмка

        /// <summary>Отчетность</summary>
        public static readonly TransactionType Report;

        /// <summary>Подтверждение оператора (Отчетность)</summary>
        public static readonly TransactionType OperatorConfirmation;

        /// <summary>Извещение (о получении извещения о доставке в ФСС)</summary>
        public static readonly TransactionType DownloadNoticeNotice;

        /// <summary>Извещение (о доставке в ФСС)</summary>
        public static readonly TransactionType DownloadNotice;

        /// <summary>Извещение (о проверке журнала)</summary>
        public static readonly TransactionType DownloadResultNotice;

        /// <summary>Журнал (о проверке журнала)</summary>
        public static readonly TransactionType DownloadResult;

        /// <summary>
        /// The code is wrapped with DocFlowType.Report into a RegulationsTypeId, so these codes are
        /// set only within this flow. They run from 1 to 6 but do not follow declaration order:
        /// DownloadNotice is 3 and its reply DownloadNoticeNotice is 4.
        /// </summary>
        private TransactionType(string name, int code)
            : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Report, code))
        {
        }

        #endregion

        /// <summary>
        /// Order matters here: AnswerTransactionType reads a static field, which is null until it
        /// is assigned. Building DownloadNotice before DownloadNoticeNotice, or DownloadResult
        /// before DownloadResultNotice, would store null as the reply.
        /// </summary>
        static TransactionType()
        {
            #region Приёмка

            // Outgoing opening transaction. Its required set pairs Description with a nested Any
            // group of Report and Registry. Report and Registry are signed as attached PKCS#7 and
            // encrypted and decrypted as DER PKCS#7. Description is signed detached and has no
            // encryption entry, so it is not encrypted.
            Report = new TransactionType("отчет", 1)
            {
                IsOut = true,
                IsFirstTransaction = true,
                UserReadableDescription = "Отчетность",
                RequiredDocs = new RequiredDocs(DocumentType.Description,
                    new RequiredDocs(CheckRequiredDocsType.Any, new DocumentType[] { DocumentType.Report, DocumentType.Registry })),
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    { DocumentType.Report, new Chooser<SignType, ICheckSign>(SignType.AttachedPkcs7) },
                    { DocumentType.Registry, new Chooser<SignType, ICheckSign>(SignType.AttachedPkcs7) },
                    { DocumentType.Description, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) }
                },
                EncryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IEncrypt>>
                {
                    { DocumentType.Report, new Chooser<EncryptionType, IEncrypt>(EncryptionType.Pkcs7Der) },
                    { DocumentType.Registry, new Chooser<EncryptionType, IEncrypt>(EncryptionType.Pkcs7Der) }
                },
                DecryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>
                {
                    { DocumentType.Report, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
                    { DocumentType.Registry, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) }
                },
                SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                {
                    { DocumentType.Report, new Chooser<SignType, ISign>(SignType.AttachedPkcs7) },
                    { DocumentType.Registry, new Chooser<SignType, ISign>(SignType.AttachedPkcs7) },
                    { DocumentType.Description, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) }
                }
            };

            // Has no IsOut flag and no sign, encrypt or decrypt maps. Only the signature on the
            // single OperatorConfirmation document is checked, as detached PKCS#7.
            OperatorConfirmation = new TransactionType("подтверждениеОператора", 2)
            {
                RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation),
                UserReadableDescription = "Подтверждение оператора",
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    { DocumentType.OperatorConfirmation, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) }
                }
            };

            // Outgoing reply that is hidden from the user. It signs and checks the same
            // DownloadNotice document type, both detached. It must exist before DownloadNotice
            // below, which names it as its answer.
            DownloadNoticeNotice = new TransactionType("извещениеОЗагрузкеИзвещение", 4)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(DocumentType.DownloadNotice),
                UserReadableDescription = "Извещение о получении извещения о доставке в ФСС",
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    { DocumentType.DownloadNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) }
                },
                SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                {
                    { DocumentType.DownloadNotice, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) }
                }
            };

            // Incoming notice with code 3. AnswerTransactionType links it to code 4 above. Only a
            // detached signature check is set up for it, with no decryption.
            DownloadNotice = new TransactionType("извещениеОЗагрузке", 3)
            {
                AnswerTransactionType = DownloadNoticeNotice,
                RequiredDocs = new RequiredDocs(DocumentType.DownloadNotice),
                UserReadableDescription = "Извещение о доставке в ФСС",
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    { DocumentType.DownloadNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) }
                }
            };

            // Hidden outgoing reply to DownloadResult. It takes any one of the three result
            // documents, and all three are signed and checked detached. This differs from
            // DownloadResult, where two of them are checked as attached.
            DownloadResultNotice = new TransactionType("результатЗагрузкиИзвещение", 6)
            {
                IsOut = true,
                IsHideForUser = true,
                UserReadableDescription = "Извещение о получении результата проверки",
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Any,
                    new DocumentType[] { DocumentType.AcceptanceForProcessingNotification,
                    DocumentType.RefusalNotification, DocumentType.RefusalNotificationQuittance }),
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    { DocumentType.AcceptanceForProcessingNotification, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                    { DocumentType.RefusalNotification, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                    { DocumentType.RefusalNotificationQuittance, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) }
                },
                SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                {
                    { DocumentType.AcceptanceForProcessingNotification, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) },
                    { DocumentType.RefusalNotification, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) },
                    { DocumentType.RefusalNotificationQuittance, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) }
                }
            };

            // Final step of the flow (Finished = true), answered by DownloadResultNotice.
            // Signature checks vary by document: AcceptanceForProcessingNotification and
            // RefusalNotificationQuittance are checked attached and have decrypt entries, while
            // RefusalNotification is checked detached and has no decrypt entry. For example, an
            // arriving RefusalNotification gets a detached signature check and no decryption step.
            DownloadResult = new TransactionType("результатЗагрузки", 5)
            {
                AnswerTransactionType = DownloadResultNotice,
                Finished = true,
                UserReadableDescription = "Результат проверки ФСС",
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Any,
                    new DocumentType[] { DocumentType.AcceptanceForProcessingNotification,
                    DocumentType.RefusalNotification, DocumentType.RefusalNotificationQuittance }),
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    { DocumentType.AcceptanceForProcessingNotification, new Chooser<SignType, ICheckSign>(SignType.AttachedPkcs7) },
                    { DocumentType.RefusalNotification, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                    { DocumentType.RefusalNotificationQuittance, new Chooser<SignType, ICheckSign>(SignType.AttachedPkcs7) }
                },
                DecryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>
                {
                    { DocumentType.AcceptanceForProcessingNotification, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
                    { DocumentType.RefusalNotificationQuittance, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) }
                }
            };

            #endregion
        }
    }
}
