/*
 * Builds the transaction types of the FNS Document doc flow in a static constructor. Unlike the
 * opening steps of the Declaration and AppealNP flows, DocumentNO is not marked IsOut. It carries
 * four required documents with signature checks and decryption, and its reply is the hidden
 * outgoing NoticeDocumentNP. NoticeAcceptanceResultNO checks the signature on a ReceiptNotice, and
 * the outgoing AcceptanceResultDocumentNP finishes the flow.
 */
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Departments.FNS.DocFlow.Document
{
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        #region Статические методы и поля

        public static readonly TransactionType NoticeDocumentNP;

        public static readonly TransactionType DocumentNO;

        public static readonly TransactionType NoticeAcceptanceResultNO;

        public static readonly TransactionType AcceptanceResultDocumentNP;

        public static readonly TransactionType NoticeConfirmationNP;

        #endregion

        #region Конструкторы

        /// <summary>
        /// NoticeDocumentNP is assigned first because DocumentNO, built next, reads it as
        /// AnswerTransactionType. Static assignments run in written order, so reversing them would
        /// store null.
        /// </summary>
        static TransactionType()
        {
            NoticeDocumentNP = new TransactionType("ИзвещениеДокументНП", 4)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
            };
            // Applies CheckRequiredDocsType.All over four documents. Document, Application and
            // DispatchDateConfirmation get detached PKCS#7 signature checks, while only Document
            // and Application are decrypted as Pkcs7Der. Description has neither entry. Each
            // Chooser holds only its enum value, with ChooseType left null.
            DocumentNO = new TransactionType("ДокументНО", 1)
            {
                IsFirstTransaction = true,
                AnswerTransactionType = NoticeDocumentNP,
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.All, DocumentType.Document,
                    DocumentType.Description, DocumentType.Application, DocumentType.DispatchDateConfirmation),
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    {DocumentType.Document, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)},
                    {DocumentType.Application, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)},
                    {
                        DocumentType.DispatchDateConfirmation,
                        new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                    }
                },
                DecryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>
                {
                    {DocumentType.Document, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der)},
                    {DocumentType.Application, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der)}
                }
            };
            // Not marked IsOut; requires ReceiptNotice and checks its detached PKCS#7 signature.
            NoticeAcceptanceResultNO = new TransactionType("ИзвещениеРезультатПриемаНО", 6)
            {
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
                CheckSignDocumentsStrategy =
                    new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                    {
                        {DocumentType.ReceiptNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                    },
            };
            // Outgoing and Finished. It lists RefusalNotification and AcceptanceQuittance under
            // CheckRequiredDocsType.Random and declares no signature or decryption strategy.
            AcceptanceResultDocumentNP = new TransactionType("РезультатПриемаДокументНП", 5)
            {
                IsOut = true,
                Finished = true,
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Random, DocumentType.RefusalNotification,
                    DocumentType.AcceptanceQuittance)
            };
            // Hidden outgoing step with code 11 that requires ReceiptNotice.
            NoticeConfirmationNP = new TransactionType("ИзвещениеПодтверждениеНП", 11)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
            };
        }

        /// <summary>
        /// Keys each code to DocFlowType.Document through RegulationsTypeId.
        /// </summary>
        private TransactionType(string name, int code) : base(name,
            new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Document, code))
        {
        }

        #endregion
    }
}
