/*
 * Builds the SickLeave flow's four transaction types as static singletons. Each one lists its
 * required documents and, for each document, the choice used to sign it, check its signature,
 * encrypt it or decrypt it. InsurerInformationELN is the outgoing first step, and
 * OperatorConfirmation is not marked IsOut and only checks one signature.
 * ResultOfAcceptanceInformation is decrypted, marked Finished and answered by
 * ResultOfAcceptanceInformationConfirmation, an outgoing step hidden from the user. The layout
 * matches the RequestSickLeave transactions, and the static constructor fixes the creation order
 * so the answer link refers to a built instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;


namespace ZalneTro.Departments.FSS.DocFlow.SickLeave
{
    /// <summary>
    /// Sealed with a private constructor; the static constructor creates exactly four instances,
    /// one for each field below.
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// Every id uses DocFlowType.SickLeave, so codes 1 to 4 distinguish these transactions;
        /// code 4 is created ahead of code 3.
        /// </summary>
        private TransactionType(string name, int code)
            : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.SickLeave, code))
        {
        }

        /// <summary>
        /// Executes once, before any of the four fields is first read. The order of the blocks
        /// inside it matters because of the answer link set further down.
        /// </summary>
        static TransactionType()
        {
            // Outgoing first step: under AllStrictlyAll, both InsurerInformationELN and
            // Description are required. The main document is signed and checked with SignType.Soap
            // and encrypted with EncryptionType.Soap20. Description uses DetachedPkcs7 for signing
            // and checking and appears in no encryption table.
            InsurerInformationELN = new TransactionType("СведенияСтрахователяЭЛН", 1)
            {
                IsFirstTransaction = true,
                IsOut = true,

                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.AllStrictlyAll,
                    new[]
                    {
                        DocumentType.InsurerInformationELN,
                        DocumentType.Description
                    }),
                UserReadableDescription = "Данные страхователя по больничному",
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType,
                    Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>(
                    new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<SignType,
                        Abstractions.Strategy.CheckSign.ICheckSign>>
                    {
                        {
                            DocumentType.InsurerInformationELN,
                            new Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(
                                SignType.Soap)
                        },
                        {
                            DocumentType.Description,
                            new Helpers.Abstractions.Choosers.Chooser<SignType,
                                Abstractions.Strategy.CheckSign.ICheckSign>(SignType.DetachedPkcs7)
                        }
                    }),
                EncryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType,
                    Helpers.Abstractions.Choosers.Chooser<EncryptionType, Abstractions.Strategy.Encrypt.IEncrypt>>(
                    new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<EncryptionType,
                        Abstractions.Strategy.Encrypt.IEncrypt>>
                    {
                        {
                            DocumentType.InsurerInformationELN,
                            new Helpers.Abstractions.Choosers.Chooser<EncryptionType,
                                Abstractions.Strategy.Encrypt.IEncrypt>(EncryptionType.Soap20)
                        }
                    }),
                SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType,
                    Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.Sign.ISign>>(
                    new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<SignType,
                        Abstractions.Strategy.Sign.ISign>>
                    {
                        {
                            DocumentType.InsurerInformationELN,
                            new Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.Sign.ISign>(
                                SignType.Soap)
                        },
                        {
                            DocumentType.Description,
                            new Helpers.Abstractions.Choosers.Chooser<SignType,
                                Abstractions.Strategy.Sign.ISign>(SignType.DetachedPkcs7)
                        }
                    })
            };

            // Not flagged IsOut; it requires only the operator confirmation document and defines a
            // single DetachedPkcs7 signature-check entry for it, leaving the sign, encrypt and
            // decrypt tables unset here.
            OperatorConfirmation =
                new TransactionType("ПодтверждениеОператора", 2)
                {
                    RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation),
                    UserReadableDescription = "Подтверждение оператора",
                    CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType,
                        Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>(
                        new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<SignType,
                            Abstractions.Strategy.CheckSign.ICheckSign>>
                        {
                            {
                                DocumentType.OperatorConfirmation,
                                new Helpers.Abstractions.Choosers.Chooser<SignType,
                                    Abstractions.Strategy.CheckSign.ICheckSign>(SignType.DetachedPkcs7)
                            }
                        })
                };

            // Created before ResultOfAcceptanceInformation because that block copies this field
            // into AnswerTransactionType, and swapping the two would store null there. It is
            // outgoing and IsHideForUser, and it requires the same ResultOfAcceptanceInformation
            // document as the incoming result. It signs and checks that document with
            // DetachedPkcs7 instead of Soap.
            ResultOfAcceptanceInformationConfirmation =
                new TransactionType("РезультатПриемаСведенияПодтверждение", 4)
                {
                    IsOut = true,
                    IsHideForUser = true,
                    RequiredDocs = new RequiredDocs(DocumentType.ResultOfAcceptanceInformation),
                    UserReadableDescription = "Извещение о получении результата",
                    CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType,
                        Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>(
                        new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<SignType,
                            Abstractions.Strategy.CheckSign.ICheckSign>>
                        {
                            {
                                DocumentType.ResultOfAcceptanceInformation,
                                new Helpers.Abstractions.Choosers.Chooser<SignType,
                                    Abstractions.Strategy.CheckSign.ICheckSign>(SignType.DetachedPkcs7)
                            }
                        }),
                    SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType,
                        Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.Sign.ISign>>(
                        new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<SignType,
                            Abstractions.Strategy.Sign.ISign>>
                        {
                            {
                                DocumentType.ResultOfAcceptanceInformation,
                                new Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.Sign.ISign>(
                                    SignType.DetachedPkcs7)
                            }
                        })
                };

            // Closing incoming step with Finished set. Its signature is checked with SignType.Soap
            // and it is decrypted with EncryptionType.Soap, while the outgoing first step was
            // encrypted with Soap20. AnswerTransactionType names the hidden confirmation built
            // just above, which carries the same document type.
            ResultOfAcceptanceInformation =
                new TransactionType("РезультатПриемаСведения", 3)
                {
                    Finished = true,
                    AnswerTransactionType = ResultOfAcceptanceInformationConfirmation,
                    RequiredDocs = new RequiredDocs(DocumentType.ResultOfAcceptanceInformation),
                    UserReadableDescription = "Результат приема сведений",
                    CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType,
                        Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>(
                        new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<SignType,
                            Abstractions.Strategy.CheckSign.ICheckSign>>
                        {
                            {
                                DocumentType.ResultOfAcceptanceInformation,
                                new Helpers.Abstractions.Choosers.Chooser<SignType,
                                    Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap)
                            }
                        }),
                    DecryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType,
                        Helpers.Abstractions.Choosers.Chooser<EncryptionType, Abstractions.Strategy.Decrypt.IDecrypt>>(
                        new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<EncryptionType,
                            Abstractions.Strategy.Decrypt.IDecrypt>>
                        {
                            {
                                DocumentType.ResultOfAcceptanceInformation,
                                new Helpers.Abstractions.Choosers.Chooser<EncryptionType,
                                    Abstractions.Strategy.Decrypt.IDecrypt>(EncryptionType.Soap)
                            }
                        })
                };
        }
        /// <summary>
        /// Readonly and without initializers, so the static constructor is the only place these
        /// fields are assigned; their declaration order does not affect the order of creation.
        /// </summary>
        public static readonly TransactionType InsurerInformationELN;
        public static readonly TransactionType OperatorConfirmation;
        public static readonly TransactionType ResultOfAcceptanceInformationConfirmation;
        /// <summary>
        /// Its AnswerTransactionType is ResultOfAcceptanceInformationConfirmation, which is
        /// assigned earlier in the static constructor.
        /// </summary>
        public static readonly TransactionType ResultOfAcceptanceInformation;
    }
}
