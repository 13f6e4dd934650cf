/*
 * Builds the transaction types of the FNS Declaration doc flow in a static constructor. Each step
 * gets its required documents, and each step not marked IsOut (codes 10, 2, 4 and 7) also gets
 * per-document strategies. The outgoing DeclarationNP (code 1) opens the flow, and results 10, 4
 * and 7 name a hidden outgoing notice as AnswerTransactionType. CheckSignDocumentsStrategy maps a
 * document type to a Chooser of a SignType, and DecryptDocumentsStrategy maps one to a Chooser of
 * an EncryptionType. ProcessingResultDeclarationNO (code 7) finishes the flow.
 */
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Departments.FNS.DocFlow.Declaration
{
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        #region Статические методы и поля

        public static readonly TransactionType DeclarationNP;

        public static readonly TransactionType NoticeConfirmationNP;

        public static readonly TransactionType ConfirmationDeclarationNO;

        public static readonly TransactionType NoticeDeclarationNO;

        public static readonly TransactionType NoticeAcceptanceResultNP;

        public static readonly TransactionType AcceptanceResultDeclarationNO;

        public static readonly TransactionType NoticeProcessingResultNP;

        public static readonly TransactionType ProcessingResultDeclarationNO;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Assignments run in written order. Each hidden notice (11, 6, 9) is created just before
        /// the result that names it as AnswerTransactionType; moving one below would leave that
        /// reference null, because the static field is still unassigned.
        /// </summary>
        static TransactionType()
        {
            // Opens the flow as an outgoing step. RequiredDocs uses CheckRequiredDocsType.All with
            // Declaration and Description, while the other steps list one document or a Random
            // pair.
            DeclarationNP = new TransactionType("ДекларацияНП", 1)
            {
                IsOut = true,
                IsFirstTransaction = true,
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.All, DocumentType.Declaration,
                    DocumentType.Description),
            };
            NoticeConfirmationNP = new TransactionType("ИзвещениеПодтверждениеНП",
                11)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
            };
            // Requires DispatchDateConfirmation and checks its detached PKCS#7 signature. The
            // Chooser is built with the one-argument constructor, so it carries only the SignType
            // and leaves ChooseType null. Its reply is NoticeConfirmationNP, code 11.
            ConfirmationDeclarationNO = new TransactionType("ПодтверждениеДекларацияНО", 10)
            {
                AnswerTransactionType = NoticeConfirmationNP,
                RequiredDocs = new RequiredDocs(DocumentType.DispatchDateConfirmation),
                CheckSignDocumentsStrategy =
                    new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                    {
                        {DocumentType.DispatchDateConfirmation, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                    }
            };
            // Not marked IsOut and names no AnswerTransactionType; it requires ReceiptNotice,
            // checked as a detached PKCS#7 signature.
            NoticeDeclarationNO = new TransactionType("ИзвещениеДекларацияНО", 2)
            {
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
                CheckSignDocumentsStrategy =
                    new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                    {
                        {DocumentType.ReceiptNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                    },
            };
            NoticeAcceptanceResultNP = new TransactionType("ИзвещениеРезультатПриемаНП",
                6)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
            };
            // Lists RefusalNotification and AcceptanceQuittance under
            // CheckRequiredDocsType.Random. It is the only step in this class with a
            // DecryptDocumentsStrategy: both documents are checked as detached PKCS#7 and
            // decrypted as Pkcs7Der. Its reply is NoticeAcceptanceResultNP, code 6.
            AcceptanceResultDeclarationNO = new TransactionType("РезультатПриемаДекларацияНО",
                4)
            {
                AnswerTransactionType = NoticeAcceptanceResultNP,
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Random, DocumentType.RefusalNotification,
                    DocumentType.AcceptanceQuittance),
                CheckSignDocumentsStrategy =
                    new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                    {
                        {
                            DocumentType.RefusalNotification,
                            new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                        },
                        {
                            DocumentType.AcceptanceQuittance,
                            new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                        }
                    },
                DecryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>
                {
                    {
                        DocumentType.RefusalNotification,
                        new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der)
                    },
                    {
                        DocumentType.AcceptanceQuittance,
                        new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der)
                    }
                }
            };
            NoticeProcessingResultNP = new TransactionType("ИзвещениеРезультатОбработкиНП",
                9)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
            };
            // Finishes the flow. Lists ClarificationNotification and EntryNotice under
            // CheckRequiredDocsType.Random with detached PKCS#7 signature checks. Unlike result 4,
            // it has no decryption entries. Its reply is NoticeProcessingResultNP, code 9.
            ProcessingResultDeclarationNO = new TransactionType("РезультатОбработкиДекларацияНО",
                7)
            {
                AnswerTransactionType = NoticeProcessingResultNP,
                Finished = true,
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Random, DocumentType.ClarificationNotification,
                    DocumentType.EntryNotice),
                CheckSignDocumentsStrategy =
                    new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                    {
                        {
                            DocumentType.ClarificationNotification,
                            new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                        },
                        {
                            DocumentType.EntryNotice,
                            new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                        }
                    },
            };
        }

        /// <summary>
        /// Keys each code to DocFlowType.Declaration through RegulationsTypeId.
        /// </summary>
        private TransactionType(string name, int code) : base(name,
            new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Declaration, code))
        {
        }

        #endregion
    }
}
