/*
 * Lists the transaction steps of the PFR payment-clarification flow as static singletons. Each has
 * a name, a code paired with DocFlowType.ClarificationOfPayments, direction and visibility flags,
 * and the document types it requires. Incoming steps point through AnswerTransactionType to the
 * outgoing quittance step that answers them. For that reason the static constructor builds each
 * quittance before the step that refers to it.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Models;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.PFR.DocFlow.ClarificationOfPayments
{
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        public static readonly TransactionType Request;
        public static readonly TransactionType RequestQuittance;
        public static readonly TransactionType ResponseQuittance;
        public static readonly TransactionType Response;
        public static readonly TransactionType ReceiptPackageQuittance;
        public static readonly TransactionType ReceiptPackageNotice;

        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.ClarificationOfPayments, code))
        {
        }

        static TransactionType()
        {
            // Request is the only step flagged IsFirstTransaction. RequiredDocs here combines a
            // CheckRequiredDocsType rule with a list of document types.
            Request = new TransactionType("запрос", 1) 
            { 
                IsOut = true, 
                IsFirstTransaction = true, 
                RequiredDocs = new(Abstractions.Enums.CheckRequiredDocsType.OnlyOne, new DocumentType[] { DocumentType.Request, DocumentType.RequestDescription }) };
            RequestQuittance = new TransactionType("запросКвитанция", 2) 
            { 
                RequiredDocs = new(Abstractions.Enums.CheckRequiredDocsType.OnlyOne, new DocumentType[] { DocumentType.Request, DocumentType.ReceiptConfirmation }) 
            };
            // Code 4 is created before code 3 because Response below names it as its answer.
            // Reversed, Response.AnswerTransactionType would be null.
            ResponseQuittance = new TransactionType("ответКвитанция", 4) 
            { 
                IsOut = true, 
                IsHideForUser = true,
                RequiredDocs = new(Abstractions.Enums.CheckRequiredDocsType.OnlyOne, new DocumentType[] { DocumentType.Response, DocumentType.ApplicationResponse, DocumentType.ReceiptConfirmation })
            };
            Response = new TransactionType("ответ", 3) 
            { 
                AnswerTransactionType = ResponseQuittance,
                RequiredDocs = new(Abstractions.Enums.CheckRequiredDocsType.OnlyOne, new DocumentType[] { DocumentType.Response, DocumentType.ApplicationResponse })
            };
            // Both quittance steps are outgoing and hidden from the user. This one requires a
            // single document type rather than a rule and a list.
            ReceiptPackageQuittance = new TransactionType("извещениеОПолученииПакетаКвитанция", 6) 
            { 
                IsOut = true, 
                IsHideForUser = true, 
                RequiredDocs = new(DocumentType.ReceiptPackageNotice) 
            };
            // The same ordering applies here: quittance 6 precedes notice 5. This notice is the
            // only step with Finished set.
            ReceiptPackageNotice = new TransactionType("извещениеОПолученииПакета", 5) 
            { 
                AnswerTransactionType = ReceiptPackageQuittance, Finished = true, 
                RequiredDocs = new(DocumentType.ReceiptPackageNotice) 
            };
        }
    }
}
