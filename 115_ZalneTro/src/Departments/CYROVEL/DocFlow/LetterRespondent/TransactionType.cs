/*
 * Declares the four transaction kinds of the LetterRespondent flow, stating for each which
 * documents it must carry and how each document is signed, checked, encrypted or decrypted. Letter
 * is marked as the first transaction and Notice as finished. Confirmation carries the operator
 * confirmation and names ConfirmationQuittance as its answer. Each strategy map goes from a
 * document type of this flow to a Chooser built with one kind: detached PKCS#7 for signatures and
 * PKCS#7 DER for encryption. Each map wraps, in a ReadOnlyDictionary, a Dictionary that nothing
 * else references.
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


namespace ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent
{
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// The constructor is private, so only these static fields exist, and every code is paired
        /// with DocFlowType.LetterRespondent.
        /// </summary>
        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.LetterRespondent, code)) { }

        /// <summary>
        /// Letter is the outgoing first transaction, with code 1. RequiredDocs lists Letter and
        /// LetterDescription under CheckRequiredDocsType.Any. LetterApplication is absent from
        /// RequiredDocs but, like Letter, has entries in all four maps, while LetterDescription has
        /// an entry in none of them. The collection initializers call Add, so a repeated key would
        /// throw while the type initializes.
        /// </summary>
        public static readonly TransactionType Letter = new TransactionType("письмо", 1)
        {
            IsOut = true,
            IsFirstTransaction = true,
            UserReadableDescription = "Письмо",
            RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Any,
                new[]
                {
                    DocumentType.Letter,
                    DocumentType.LetterDescription
                }),
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                { DocumentType.Letter, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                { DocumentType.LetterApplication, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
            }),
            DecryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>()
            {
                { DocumentType.Letter, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
                { DocumentType.LetterApplication, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
            }),
            EncryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IEncrypt>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IEncrypt>>()
            {
                { DocumentType.Letter, new Chooser<EncryptionType, IEncrypt>(EncryptionType.Pkcs7Der) },
                { DocumentType.LetterApplication, new Chooser<EncryptionType, IEncrypt>(EncryptionType.Pkcs7Der) },
            }),
            SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>()
            {
                { DocumentType.Letter, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) },
                { DocumentType.LetterApplication, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) },
            }),
        };

        /// <summary>
        /// Notice has code 2 and is marked Finished, with IsOut not set here. It requires only
        /// ReceiptNotice, and its maps cover only checking the signature on that notice and
        /// decrypting it; it has no sign or encrypt maps.
        /// </summary>
        public static readonly TransactionType Notice = new TransactionType("извещение", 2)
        {
            UserReadableDescription = "Извещение о получении",
            Finished = true,
            RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),

            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                { DocumentType.ReceiptNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
            }),

            DecryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>()
            {
                { DocumentType.ReceiptNotice, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
            }),
        };

        /// <summary>
        /// ConfirmationQuittance has code 4 but is declared ahead of Confirmation (code 3).
        /// Confirmation's initializer reads this field as its AnswerTransactionType, and static
        /// initializers run in textual order, so if this were placed later Confirmation would read
        /// null. It is outgoing and hidden from the user, and requires OperatorConfirmation. It
        /// signs and checks both that document and Letter with detached PKCS#7. It has no encrypt
        /// or decrypt maps, whereas Confirmation decrypts the operator confirmation with PKCS#7
        /// DER.
        /// </summary>
        public static readonly TransactionType ConfirmationQuittance = new TransactionType("подтверждениеКвитанция", 4)
        {
            IsOut = true,
            IsHideForUser = true,
            UserReadableDescription = "Извещение ПДО",
            // ответ не ожидается.
            RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation),
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                { DocumentType.Letter, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                { DocumentType.OperatorConfirmation, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
            }),
            SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>()
            {
                { DocumentType.Letter, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) },
                { DocumentType.OperatorConfirmation, new Chooser<SignType, ISign>(SignType.DetachedPkcs7) },
            }),
        };

        /// <summary>
        /// ПОДТВЕРЖДЕНИЕ ПОЛУЧЕНИЯ ЭЛЕКТРОННОГО ДОКУМЕНТА
        /// </summary>
        public static readonly TransactionType Confirmation = new TransactionType("подтверждение", 3)
        {
            AnswerTransactionType = ConfirmationQuittance,
            UserReadableDescription = "Подтверждение оператора",
            RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation),
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                { DocumentType.OperatorConfirmation, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
            }),
            DecryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>()
            {
                { DocumentType.OperatorConfirmation, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
            }),
        };
    }
}
