/*
 * Defines the document types of the ReportOld flow as static singletons, each with a name and a
 * RegulationsTypeId made of DocFlowType.ReportOld plus a code. Three incoming documents name the
 * receipt notice as their answer document, and the denial notice is flagged both as always an
 * error and as finished.
 */
namespace ZalneTro.Departments.RPN.DocFlow.ReportOld
{
    using ZalneTro.Abstractions.Abstract;
    using ZalneTro.Abstractions.Enums;
    using ZalneTro.Abstractions.Models.RequiredDocs;
    using ZalneTro.Abstractions.Strategy.CheckSign;
    using ZalneTro.Abstractions.Strategy.Sign;
    using ZalneTro.Abstractions.TypeIds;
    using ZalneTro.Helpers.Abstractions.Choosers;

    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        public static readonly DocumentType ReportRPN;
        public static readonly DocumentType Description;
        public static readonly DocumentType ReceiptNotice;
        public static readonly DocumentType OperatorConfirmation;
        public static readonly DocumentType DenialNotice;
        public static readonly DocumentType ReceiptAboutAdmission;
        public static readonly DocumentType Report;

        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<DocFlowType>(DocFlow.DocFlowType.ReportOld, code))
        {
        }

        static DocumentType()
        {
            ReportRPN = new DocumentType("отчетностьРПН", 1);
            Description = new DocumentType("описание", 2);
            // Created before the three documents that list it in AnswerDocumentType, since reading
            // this static field any earlier would put null into those arrays. Code 3 is not used
            // by any type here.
            ReceiptNotice = new DocumentType("извещениеОПолучении", 5);
            OperatorConfirmation = new DocumentType("подтверждениеДатыОтправки", 4) { AnswerDocumentType = new[] { ReceiptNotice }, IsConfirmationOperator = true };
            DenialNotice = new DocumentType("уведомлениеОбОтказе", 6) { IsAlwaysError = true, Finished = true, AnswerDocumentType = new[] { ReceiptNotice } };
            ReceiptAboutAdmission = new DocumentType("квитанцияОПриеме", 7) { AnswerDocumentType = new[] { ReceiptNotice } };
            Report = new DocumentType("отчетность", 8);

        }
    }
}
