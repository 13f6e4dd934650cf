/*
 * Defines the two transaction types of the LetterAgencyFSGS doc flow, Letter and Notice. Each is a
 * fixed instance that holds the rules for its transaction: which documents must be present, and
 * which signature-check, decryption and signing strategy applies to each document type. Letter
 * opens and finishes the flow and names Notice as its answer. Notice is marked outgoing, requires
 * both receipt notice documents and is the only one of the two with signing strategies. The static
 * constructor assigns both fields and must build Notice first.
 */
namespace ZalneTro.Departments.CYROVEL.DocFlow.LetterAgencyFSGS
{
    using Abstract = ZalneTro.Abstractions.Abstract;
    using ZalneTro.Abstractions.Enums;
    using ZalneTro.Abstractions.Models.RequiredDocs;
    using ZalneTro.Abstractions.Strategy.CheckSign;
    using ZalneTro.Abstractions.Strategy.Decrypt;
    using ZalneTro.Abstractions.Strategy.Sign;
    using ZalneTro.Abstractions.TypeIds;
    using ZalneTro.Helpers.Abstractions.Choosers;

    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Типы транзакций документооборота РОССТАТ.
    /// </summary>
    public sealed class TransactionType : Abstract.TransactionType
    {
        /// <summary>
        /// Письмо.
        /// </summary>
        public static readonly TransactionType Letter;

        /// <summary>
        /// Извещение.
        /// </summary>
        public static readonly TransactionType Notice;

        /// <summary>
        /// Private, so the static constructor holds the only instances; the id pairs the
        /// LetterAgencyFSGS doc flow type with the code, giving 1 for Letter and 3 for Notice.
        /// </summary>
        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.LetterAgencyFSGS, code))
        { }

        /// <summary>
        /// Order matters here. Letter's initializer reads Notice into AnswerTransactionType, and
        /// the static field stays null until it is assigned, so swapping the blocks would leave
        /// Letter with no answer type. Letter's check-sign and decrypt maps cover four document
        /// types, but RequiredDocs uses CheckRequiredDocsType.All over only Letter and
        /// LetterDescription. LetterApplication and OperatorConfirmation are therefore not
        /// required, yet they still have entries for detached PKCS#7 checks and PKCS#7 DER
        /// decryption. Each map is a ReadOnlyDictionary over a dictionary that no other code holds,
        /// so its entries stay fixed once this runs.
        /// </summary>
        static TransactionType()
        {
            //Извещение
            Notice = new TransactionType("извещение", 3)
            {
                IsOut = true,
                UserReadableDescription = "Извещение о получении",
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.All, new[] { DocumentType.ReceiptNotice, DocumentType.ReceiptNotice2 }),
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
                {
                    { DocumentType.ReceiptNotice, new (SignType.DetachedPkcs7) },
                    { DocumentType.ReceiptNotice2, new (SignType.DetachedPkcs7) }
                }),
                DecryptDocumentsStrategy = new ReadOnlyDictionary<Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>(new Dictionary<Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>()
                {
                    { DocumentType.ReceiptNotice, new (EncryptionType.Pkcs7Der) },
                    { DocumentType.ReceiptNotice2, new (EncryptionType.Pkcs7Der) }
                }),
                SignDocumentsStrategy = new ReadOnlyDictionary<Abstract.DocumentType, Chooser<SignType, ISign>>(new Dictionary<Abstract.DocumentType, Chooser<SignType, ISign>>()
                {
                    { DocumentType.ReceiptNotice, new (SignType.DetachedPkcs7) },
                    { DocumentType.ReceiptNotice2, new (SignType.DetachedPkcs7) }
                }),
            };

            //Письмо
            Letter = new TransactionType("письмо", 1)
            {
                IsFirstTransaction = true,
                UserReadableDescription = "Письмо",
                AnswerTransactionType = Notice,
                Finished = true,
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.All, new[] { DocumentType.Letter, DocumentType.LetterDescription }),
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
                {
                    { DocumentType.Letter, new (SignType.DetachedPkcs7) },
                    { DocumentType.LetterDescription, new (SignType.DetachedPkcs7) },
                    { DocumentType.LetterApplication, new (SignType.DetachedPkcs7) },
                    { DocumentType.OperatorConfirmation, new (SignType.DetachedPkcs7) }
                }),
                DecryptDocumentsStrategy = new ReadOnlyDictionary<Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>(new Dictionary<Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>()
                {
                    { DocumentType.Letter, new (EncryptionType.Pkcs7Der) },
                    { DocumentType.LetterDescription, new (EncryptionType.Pkcs7Der) },
                    { DocumentType.LetterApplication, new (EncryptionType.Pkcs7Der) },
                    { DocumentType.OperatorConfirmation, new (EncryptionType.Pkcs7Der) }
                }),
            };
        }
    }
}
