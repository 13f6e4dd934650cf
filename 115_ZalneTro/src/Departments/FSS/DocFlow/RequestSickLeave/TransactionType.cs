/*
 * Builds the RequestSickLeave flow's four transaction types as static singletons. Each one names
 * the documents it must carry and, for each document, the choice used to sign it, check its
 * signature, encrypt it or decrypt it. RequestELN is the outgoing first step, and
 * OperatorConfirmation is not marked IsOut and only checks a signature. ResultOfRequestELN is
 * decrypted, marked Finished and names ResultOfRequestConfirmation, an outgoing step hidden from
 * the user, as its answer. The strategy tables are read-only dictionaries keyed by this flow's
 * DocumentType instances, and the static constructor sets all four fields in an order that lets
 * the result refer to an already built confirmation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;


namespace ZalneTro.Departments.FSS.DocFlow.RequestSickLeave
{
    /// <summary>
    /// Sealed, with a private constructor, so the four fields below hold the only instances of this
    /// flow's transaction types.
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// The type id combines DocFlowType.RequestSickLeave with the code, so codes 1 to 4
        /// identify the transactions here. They are not assigned in creation order, since code 4 is
        /// built before code 3.
        /// </summary>
        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.RequestSickLeave, code))
        {
        }

        /// <summary>
        /// Runs once, before the first access to any of the fields below. Reading DocumentType
        /// members here also triggers initialization of those document singletons, so the
        /// dictionaries and RequiredDocs receive the instances created by their field initializers.
        /// </summary>
        static TransactionType()
        {
            // Outgoing first step whose RequiredDocs, under AllStrictlyAll, list the request and
            // its description. The request is signed and checked with SignType.Soap and encrypted
            // with EncryptionType.Soap20. Description is signed and checked with DetachedPkcs7 and
            // has no entry in the encryption table.
            RequestELN = new TransactionType("ЗапросЭЛН", 1)
            {
                IsOut = true,
                IsFirstTransaction = true,
                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.AllStrictlyAll,
                    new[]
                    {
                        DocumentType.RequestELN,
                        DocumentType.Description
                    }),
                UserReadableDescription = "Запрос больничного листа",
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType,
                    Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>(
                    new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<SignType,
                        Abstractions.Strategy.CheckSign.ICheckSign>>
                    {
                        {
                            DocumentType.RequestELN,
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
                            DocumentType.RequestELN,
                            new Helpers.Abstractions.Choosers.Chooser<EncryptionType,
                                Abstractions.Strategy.Encrypt.IEncrypt>(EncryptionType.Soap20)
                        }
                    }),
                SignDocumentsStrategy =
                    new ReadOnlyDictionary<Abstractions.Abstract.DocumentType,
                        Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.Sign.ISign>>(
                        new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<SignType,
                            Abstractions.Strategy.Sign.ISign>>
                        {
                            {
                                DocumentType.RequestELN,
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

            // Operator confirmation requires only its own document and sets a single DetachedPkcs7
            // signature-check entry. It defines no sign, encrypt or decrypt table and has no IsOut
            // flag.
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

            // Must be built before ResultOfRequestELN, whose AnswerTransactionType reads this
            // field; if the two blocks were swapped, that answer would be captured as null. This
            // outgoing, user-hidden step reuses the ResultOfRequestELN document, and it both signs
            // and checks that document with DetachedPkcs7, unlike the Soap signature check on the
            // incoming result.
            ResultOfRequestConfirmation =
                new TransactionType("РезультатЗапросаПодтверждение", 4)
                {
                    IsOut = true,
                    IsHideForUser = true,
                    RequiredDocs = new RequiredDocs(DocumentType.ResultOfRequestELN),
                    UserReadableDescription = "Извещение о получении результата запроса",
                    CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType,
                        Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>(
                        new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<SignType,
                            Abstractions.Strategy.CheckSign.ICheckSign>>
                        {
                            {
                                DocumentType.ResultOfRequestELN,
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
                                DocumentType.ResultOfRequestELN,
                                new Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.Sign.ISign>(
                                    SignType.DetachedPkcs7)
                            }
                        })
                };

            // Final incoming step, marked Finished. Its document is checked with SignType.Soap and
            // decrypted with EncryptionType.Soap, not the Soap20 used when encrypting the request.
            // AnswerTransactionType points to the confirmation above, and both transactions
            // require the same ResultOfRequestELN document type.
            ResultOfRequestELN =
                new TransactionType("РезультатЗапросаЭЛН", 3)
                {
                    Finished = true,
                    AnswerTransactionType = ResultOfRequestConfirmation,
                    RequiredDocs = new RequiredDocs(DocumentType.ResultOfRequestELN),
                    UserReadableDescription = "Результат запроса ЭЛН",
                    CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType,
                        Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>(
                        new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<SignType,
                            Abstractions.Strategy.CheckSign.ICheckSign>>
                        {
                            {
                                DocumentType.ResultOfRequestELN,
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
                                DocumentType.ResultOfRequestELN,
                                new Helpers.Abstractions.Choosers.Chooser<EncryptionType,
                                    Abstractions.Strategy.Decrypt.IDecrypt>(EncryptionType.Soap)
                            }
                        })
                };
        }

        /// <summary>
        /// These readonly fields have no initializers and are assigned only in the static
        /// constructor, so declaring them after it has no effect on the order of creation.
        /// </summary>
        public static readonly TransactionType RequestELN;
        public static readonly TransactionType OperatorConfirmation;
        public static readonly TransactionType ResultOfRequestConfirmation;
        /// <summary>
        /// Links to ResultOfRequestConfirmation through its AnswerTransactionType, which is why
        /// that field is filled first.
        /// </summary>
        public static readonly TransactionType ResultOfRequestELN;
    }
}
