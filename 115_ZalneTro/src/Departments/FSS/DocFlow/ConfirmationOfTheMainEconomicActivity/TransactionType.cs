/*
 * Declares the transactions of the FSS ConfirmationOfTheMainEconomicActivity flow, together with
 * how each document in them is signed, sign-checked, encrypted or decrypted. Each transaction maps
 * its document kinds to a Chooser seeded with a SignType or an EncryptionType. Which maps appear
 * follows the direction of the transaction. Every IsOut entry has a sign map and no incoming entry
 * has one; encryption appears only on the two outgoing requests, and decryption only on the
 * incoming quittance and the incoming result. Answer transactions are declared above the entries
 * that name them in AnswerTransactionType, because static initializers run in textual order.
 */
using System.Collections.Generic;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Abstractions.Strategy.Encrypt;
using ZalneTro.Abstractions.Strategy.Sign;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;


namespace ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity
{
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {

        /// <summary>
        /// The opening transaction combines the request and its description with
        /// CheckRequiredDocsType.Or. The two documents use different sign types, Soap for the
        /// request and DetachedPkcs7 for the description. Only the request has an encryption entry.
        /// </summary>
        public static readonly TransactionType RequestPOVED = new TransactionType("ЗапросПОВЭД", 1)
        {
            IsFirstTransaction = true,
            RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Or, new Abstractions.Abstract.DocumentType[] { DocumentType.RequestPOVED, DocumentType.Description }),
            IsOut = true,
            UserReadableDescription = "Запрос ПОВЭД",
            CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                [DocumentType.RequestPOVED] = new Chooser<SignType, ICheckSign>(SignType.Soap),
                [DocumentType.Description] = new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
            },
            SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>()
            {
                [DocumentType.RequestPOVED] = new Chooser<SignType, ISign>(SignType.Soap),
                [DocumentType.Description] = new Chooser<SignType, ISign>(SignType.DetachedPkcs7)
            },
            EncryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IEncrypt>>()
            {
                [DocumentType.RequestPOVED] = new Chooser<EncryptionType, IEncrypt>(EncryptionType.Soap)
            }
        };

        /// <summary>
        /// An incoming confirmation that has only a check-sign map and no answer transaction.
        /// </summary>
        public static readonly TransactionType OperatorConfirmation = new TransactionType("ПодтверждениеОператора", 2)
        {
            RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation),
            UserReadableDescription = "Подтверждение оператора",
            CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                [DocumentType.OperatorConfirmation] = new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
            }
        };

        /// <summary>
        /// The outgoing answer to DownloadQuittance, hidden from the user. It carries the same
        /// Quittance document but checks and signs it as DetachedPkcs7, whereas DownloadQuittance
        /// checks it as Soap. The sign type is therefore chosen per transaction, not per document
        /// kind.
        /// </summary>
        public static readonly TransactionType DownloadQuittanceConfirmation = new TransactionType("КвитанцияОЗагрузкеПодтверждение", 4)
        {
            IsOut = true,
            IsHideForUser = true,
            RequiredDocs = new RequiredDocs(DocumentType.Quittance),
            UserReadableDescription = "Извещение на квитанцию",
            CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                [DocumentType.Quittance] = new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
            },
            SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>()
            {
                [DocumentType.Quittance] = new Chooser<SignType, ISign>(SignType.DetachedPkcs7)
            }
        };

        /// <summary>
        /// The incoming quittance has Soap entries for both sign checking and decryption, and it is
        /// answered by DownloadQuittanceConfirmation, declared just above.
        /// </summary>
        public static readonly TransactionType DownloadQuittance = new TransactionType("КвитанцияОЗагрузке", 3)
        {
            RequiredDocs = new RequiredDocs(DocumentType.Quittance),
            AnswerTransactionType = DownloadQuittanceConfirmation,
            UserReadableDescription = "Квитанция о загрузке",
            CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                [DocumentType.Quittance] = new Chooser<SignType, ICheckSign>(SignType.Soap)
            },
            DecryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>()
            {
                [DocumentType.Quittance] = new Chooser<EncryptionType, IDecrypt>(EncryptionType.Soap)
            }
        };

        /// <summary>
        /// The outgoing result request, named as the answer of ProcessingNotice below. It is the
        /// only answer transaction here that also has an encryption map, and it uses Soap for
        /// checking, signing and encryption alike.
        /// </summary>
        public static readonly TransactionType RequestResult = new TransactionType("ЗапросРезультата", 6)
        {
            RequiredDocs = new RequiredDocs(DocumentType.RequestResult),
            IsOut = true,
            IsHideForUser = true,
            UserReadableDescription = "Запрос результата",
            CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                [DocumentType.RequestResult] = new Chooser<SignType, ICheckSign>(SignType.Soap)
            },
            SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>()
            {
                [DocumentType.RequestResult] = new Chooser<SignType, ISign>(SignType.Soap)
            },
            EncryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IEncrypt>>()
            {
                [DocumentType.RequestResult] = new Chooser<EncryptionType, IEncrypt>(EncryptionType.Soap)
            }
        };

        /// <summary>
        /// An incoming notice, hidden from the user like the outgoing answers. Its answer,
        /// RequestResult, requires a document kind of its own; in the other two answer pairs, the
        /// answer reuses the incoming entry's document.
        /// </summary>
        public static readonly TransactionType ProcessingNotice = new TransactionType("ИзвещениеОбОбработке", 5)
        {
            RequiredDocs = new RequiredDocs(DocumentType.ProcessingNotice),
            AnswerTransactionType = RequestResult,
            IsHideForUser = true,
            UserReadableDescription = "Извещение об обработке",
            CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                [DocumentType.ProcessingNotice] = new Chooser<SignType, ICheckSign>(SignType.Soap)
            }
        };

        /// <summary>
        /// The outgoing answer to ResultOfRequestPOVED reuses that transaction's
        /// ResultOfRequestPOVED document, but checks and signs it as DetachedPkcs7 rather than
        /// Soap.
        /// </summary>
        public static readonly TransactionType ResultOfRequestConfirmation = new TransactionType("РезультатЗапросаПодтверждение", 8)
        {
            RequiredDocs = new RequiredDocs(DocumentType.ResultOfRequestPOVED),
            IsOut = true,
            IsHideForUser = true,
            UserReadableDescription = "Извещение на результат запроса ПОВЭД",
            CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                [DocumentType.ResultOfRequestPOVED] = new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
            },
            SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>()
            {
                [DocumentType.ResultOfRequestPOVED] = new Chooser<SignType, ISign>(SignType.DetachedPkcs7)
            }
        };

        /// <summary>
        /// The incoming result, and the only entry here marked Finished; its document has Soap
        /// entries for both sign checking and decryption.
        /// </summary>
        public static readonly TransactionType ResultOfRequestPOVED = new TransactionType("РезультатЗапросаПОВЭД", 7)
        {
            RequiredDocs = new RequiredDocs(DocumentType.ResultOfRequestPOVED),
            AnswerTransactionType = ResultOfRequestConfirmation,
            Finished = true,
            UserReadableDescription = "Результат запроса ПОВЭД",
            CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                [DocumentType.ResultOfRequestPOVED] = new Chooser<SignType, ICheckSign>(SignType.Soap)
            },
            DecryptDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>()
            {
                [DocumentType.ResultOfRequestPOVED] = new Chooser<EncryptionType, IDecrypt>(EncryptionType.Soap)
            }
        };

        /// <summary>
        /// Each id carries DocFlowType.ConfirmationOfTheMainEconomicActivity with the given code.
        /// The codes above run from 1 to 8 without repeats, out of declaration order, and every
        /// entry sets UserReadableDescription.
        /// </summary>
        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.ConfirmationOfTheMainEconomicActivity, code))
        {

        }

    }
}
