/*
 * Defines the fixed set of transaction types for the Report document flow as static singletons.
 * Each carries a name, a type id made of DocFlowType.Report plus a numeric code, and flags and
 * strategies that describe it. The static constructor builds them all in one pass. The outgoing
 * report opens the exchange, and each of the three incoming replies points through
 * AnswerTransactionType to the hidden outgoing notice sent back for it. Outgoing types carry both
 * a signing and a signature-check strategy per document, while incoming ones carry only a check
 * strategy, and because replies reference their notices, the notices must be constructed first.
 */
namespace ZalneTro.Departments.RPN.DocFlow.Report
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using ZalneTro.Abstractions.Abstract;
    using ZalneTro.Abstractions.Enums;
    using ZalneTro.Abstractions.Models.RequiredDocs;
    using ZalneTro.Abstractions.Strategy.CheckSign;
    using ZalneTro.Abstractions.Strategy.Sign;
    using ZalneTro.Abstractions.TypeIds;
    using ZalneTro.Helpers.Abstractions.Choosers;

    /// <summary>
    /// Sealed with a private constructor, so the seven static fields are the only instances that
    /// can exist, and callers compare against these fields rather than creating types. The
    /// properties set in the object initializers below are members of the base class, since this
    /// class declares none.
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// These fields are assigned in the static constructor rather than inline, so their values
        /// follow the statement order there, not the declaration order here, and the codes are not
        /// sequential in either order.
        /// </summary>
        public static readonly TransactionType ReportRPN;
        public static readonly TransactionType NoticePDO;
        public static readonly TransactionType OperatorConfirmation;
        public static readonly TransactionType ReceiptResultOfProcessingNotice;
        public static readonly TransactionType ProcessingResult;
        public static readonly TransactionType ReceiptResultOfAcceptanceNotice;
        public static readonly TransactionType ResultOfAcceptance;

        /// <summary>
        /// Every instance gets a RegulationsTypeId that pairs DocFlowType.Report with the given
        /// code; for example ReportRPN becomes (Report, 1) and ResultOfAcceptance becomes (Report,
        /// 6). Across the seven types the codes 1 to 7 are each used exactly once. The name string
        /// is passed to the base unchanged.
        /// </summary>
        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<DocFlowType>(DocFlow.DocFlowType.Report, code))
        {
        }

        /// <summary>
        /// The order of the assignments matters: a static readonly field read before its own
        /// assignment is still null. For that reason NoticePDO, ReceiptResultOfProcessingNotice and
        /// ReceiptResultOfAcceptanceNotice are built before the types whose AnswerTransactionType
        /// refers to them. Moving a reply above its notice compiles without error but leaves its
        /// AnswerTransactionType null.
        /// </summary>
        static TransactionType()
        {
            // The starting transaction, and IsFirstTransaction is set here and on no other type.
            // RequiredDocs in All mode lists two documents, the report and its description, yet
            // the sign and check maps hold an entry only for the report, with SignType.Xml, so the
            // description gets no strategy from these maps. Both maps are wrapped in
            // ReadOnlyDictionary, so their entries cannot be changed through these properties.
            ReportRPN = new TransactionType("отчетностьРПН", 1)
                        {
                            UserReadableDescription = "Отчетность РПН",
                            IsOut = true,
                            IsFirstTransaction = true,
                            RequiredDocs = new RequiredDocs(CheckRequiredDocsType.All, new Abstractions.Abstract.DocumentType[] { DocumentType.ReportRPN, DocumentType.Description }),
                            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                                                                                                                             {
                                                                                                                                 {
                                                                                                                                     DocumentType.ReportRPN,
                                                                                                                                     new Chooser<SignType, ICheckSign>(SignType.Xml)
                                                                                                                                 },
                                                                                                                             }),
                            SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                                                                                                                   {
                                                                                                                       {
                                                                                                                           DocumentType.ReportRPN,
                                                                                                                           new Chooser<SignType, ISign>(SignType.Xml)
                                                                                                                       },
                                                                                                                   })
                        };

            // An outgoing notice with code 3 that serves as the answer to OperatorConfirmation,
            // code 2. IsHideForUser is set on it and on the two other outgoing notices below. Its
            // single required document is both signed and checked with SignType.DetachedPkcs7, and
            // it has no AnswerTransactionType of its own.
            NoticePDO = new TransactionType("ИзвещениеПДО", 3)
                        {
                            UserReadableDescription = "Извещение ПДО",
                            IsOut = true,
                            IsHideForUser = true,
                            RequiredDocs = new RequiredDocs(DocumentType.ReceiptPDONotice),
                            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                                                                                                                             {
                                                                                                                                 {
                                                                                                                                     DocumentType.ReceiptPDONotice,
                                                                                                                                     new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                                                                                                                                 },
                                                                                                                             }),
                            SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                                                                                                                   {
                                                                                                                       {
                                                                                                                           DocumentType.ReceiptPDONotice,
                                                                                                                           new Chooser<SignType, ISign>(SignType.DetachedPkcs7)
                                                                                                                       },
                                                                                                                   })
                        };

            // An incoming reply: IsOut is not set, and there is no SignDocumentsStrategy, only a
            // check strategy for its one document. It names NoticePDO as its
            // AnswerTransactionType, which is why NoticePDO is constructed above it.
            OperatorConfirmation = new TransactionType("ПодтверждениеОператора", 2)
                                   {
                                       UserReadableDescription = "Подтверждение оператора",
                                       AnswerTransactionType = NoticePDO,
                                       RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation),
                                       CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                                                                                                                                        {
                                                                                                                                            {
                                                                                                                                                DocumentType.OperatorConfirmation,
                                                                                                                                                new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                                                                                                                                            },
                                                                                                                                        })
                                   };

            // Built before ProcessingResult so that the latter's AnswerTransactionType reads a
            // non-null value. Like NoticePDO, it is outgoing, hidden from the user, and uses
            // SignType.DetachedPkcs7 for both signing and checking its single document.
            ReceiptResultOfProcessingNotice = new TransactionType("ИзвещениеОПолученииРезультатаОбработки", 5)
                                              {
                                                  UserReadableDescription = "Извещение о получении результата обработки",
                                                  IsOut = true,
                                                  IsHideForUser = true,
                                                  RequiredDocs = new RequiredDocs(DocumentType.ReceiptResultOfProcessingNotice),
                                                  CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                                                                                                                                                   {
                                                                                                                                                       {
                                                                                                                                                           DocumentType.ReceiptResultOfProcessingNotice,
                                                                                                                                                           new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                                                                                                                                                       },
                                                                                                                                                   }),
                                                  SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                                                                                                                                         {
                                                                                                                                             {
                                                                                                                                                 DocumentType.ReceiptResultOfProcessingNotice,
                                                                                                                                                 new Chooser<SignType, ISign>(SignType.DetachedPkcs7)
                                                                                                                                             },
                                                                                                                                         })
                                              };

            // The only type whose RequiredDocs is built with CheckRequiredDocsType.One, over two
            // documents: the upload notification and the error notification. The check map gives
            // each of them its own DetachedPkcs7 entry, so a signature check is configured
            // whichever of the two is present. Codes pair the same way as elsewhere: this incoming
            // type has code 4 and its answer notice code 5, just as 2 pairs with 3 and 6 with 7.
            ProcessingResult = new TransactionType("РезультатОбработки", 4)
                               {
                                   UserReadableDescription = "Результат обработки",
                                   AnswerTransactionType = ReceiptResultOfProcessingNotice,
                                   RequiredDocs = new RequiredDocs(CheckRequiredDocsType.One, new Abstractions.Abstract.DocumentType[] { DocumentType.UploadNotification, DocumentType.ErrorNotification }),
                                   CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                                                                                                                                    {
                                                                                                                                        { DocumentType.UploadNotification, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                                                                                                                                        { DocumentType.ErrorNotification, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
                                                                                                                                    })
                               };

            // The answer notice for ResultOfAcceptance, declared ahead of it for the same
            // null-reference reason. Apart from its document type and code 7, it is set up exactly
            // like ReceiptResultOfProcessingNotice.
            ReceiptResultOfAcceptanceNotice = new TransactionType("ИзвещениеОПолученииРезультатаПриема", 7)
                                              {
                                                  UserReadableDescription = "Извещение о получении результата приема",
                                                  IsOut = true,
                                                  IsHideForUser = true,
                                                  RequiredDocs = new RequiredDocs(DocumentType.ReceiptResultOfAcceptanceNotice),
                                                  CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                                                                                                                                                   {
                                                                                                                                                       {
                                                                                                                                                           DocumentType.ReceiptResultOfAcceptanceNotice,
                                                                                                                                                           new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                                                                                                                                                       },
                                                                                                                                                   }),
                                                  SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                                                                                                                                         {
                                                                                                                                             {
                                                                                                                                                 DocumentType.ReceiptResultOfAcceptanceNotice,
                                                                                                                                                 new Chooser<SignType, ISign>(SignType.DetachedPkcs7)
                                                                                                                                             },
                                                                                                                                         })
                                              };

            // The only type with Finished set to true. It still names
            // ReceiptResultOfAcceptanceNotice as its AnswerTransactionType, so finishing and
            // having an answer are set independently. Like the other incoming types, it has a
            // check strategy but no signing strategy.
            ResultOfAcceptance = new TransactionType("РезультатПриема", 6)
                                 {
                                     Finished = true,
                                     UserReadableDescription = "Результат приема",
                                     AnswerTransactionType = ReceiptResultOfAcceptanceNotice,
                                     RequiredDocs = new RequiredDocs(DocumentType.ResultOfAcceptance),
                                     CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                                                                                                                                      {
                                                                                                                                          {
                                                                                                                                              DocumentType.ResultOfAcceptance,
                                                                                                                                              new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                                                                                                                                          },
                                                                                                                                      })
                                 };
        }
    }
}
