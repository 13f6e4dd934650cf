/*
 * Declares the single transaction kind of the Mailing flow: one message that is marked both first
 * and finished. Its documents are only signature-checked and decrypted, never signed or encrypted
 * here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;


namespace ZalneTro.Departments.CYROVEL.DocFlow.Mailing
{
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// The constructor is private, so Mailing is the only instance, and its code 1 is paired
        /// with DocFlowType.Mailing.
        /// </summary>
        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Mailing, code)) { }

        /// <summary>
        /// Mailing sets both IsFirstTransaction and Finished and names no AnswerTransactionType.
        /// RequiredDocs lists Mailing and LetterDescription under CheckRequiredDocsType.Any, while
        /// both maps cover all four document kinds of the flow, including LetterApplication and
        /// OperatorConfirmation. Each kind gets detached PKCS#7 checking and PKCS#7 DER decryption.
        /// Repeating a key in either initializer would throw when the type initializes.
        /// </summary>
        public static readonly TransactionType Mailing = new TransactionType("рассылка", 1)
        {
            IsFirstTransaction = true,
            Finished = true,
            UserReadableDescription = "Информационная рассылка",
            RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Any, new[]
            {
                DocumentType.Mailing,
                DocumentType.LetterDescription
            }),
            
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                { DocumentType.Mailing, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                { DocumentType.LetterDescription, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                { DocumentType.LetterApplication, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                { DocumentType.OperatorConfirmation, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
            }),
            
            DecryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>()
            {
                { DocumentType.Mailing, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
                { DocumentType.LetterDescription, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
                { DocumentType.LetterApplication, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
                { DocumentType.OperatorConfirmation, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
            }),
        };
    }
}
