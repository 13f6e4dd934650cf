/*
 * Produces the package description for RPN flows. The incoming letter flow gets a fixed label, and
 * formal flows take the report name from the dictionary. Other unformal flows get a subject built
 * as in CyrovelDescriptionCreator, but without the 255-character cap.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;
using RpnDocFlow = ZalneTro.Departments.RPN.DocFlow;
using static MK.ResultAdapter.Const.MkFlagsConst;
using static MK.ResultAdapter.MkResultDtoDictionaryExtension;

namespace EdoHandler.MessageHandler.Preparer.Description
{
    internal class RpnDescriptionCreator : DescriptionCreatorBase
    {
        public RpnDescriptionCreator(ILetterDescriptionCreator letterDescriptionCreator, IUnformalDocFlowTypes unformalDocFlowTypes)
            : base(letterDescriptionCreator, unformalDocFlowTypes) { }

        public override async Task<string> CreateDescription(TransactionType transactionType, Dictionary dictionary,
            IList<IDocumentWithContent> documents, string defaultValue = null)
        {
            var docFlowType = transactionType.GetDocFlowType();
            // This check runs before the unformal test, so LetterRpn gets the fixed label even if
            // IUnformalDocFlowTypes counts it as unformal.
            if (docFlowType.Equals(RpnDocFlow.DocFlowType.LetterRpn))
                return "Входящее письмо";

            if (!UnformalDocFlowTypes.IsUnformalDocFlowType(docFlowType))
                return dictionary.FirstOrDefaultTx(ReportName);

            var subject = await FindGetSubject(transactionType, documents);

            // An outgoing prefix makes subject non-empty even when FindGetSubject returns nothing,
            // so the fallback below applies only to incoming letters.
            if (docFlowType.IsOut)
                subject = $"Письмо в {docFlowType.GetDepartmentType().Name}: {subject}";

            if (string.IsNullOrEmpty(subject))
                subject = $"Письмо {(docFlowType.IsOut ? "в" : "из")} {docFlowType.GetDepartmentType().Name}";

            return subject;
        }
    }
}
