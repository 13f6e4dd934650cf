/*
 * Produces the package description for Cyrovel flows. Formal report flows take the report name
 * from the dictionary. Unformal letter flows get a subject line built from the letter, prefixed by
 * direction and department name and capped at 255 characters.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;
using static MK.ResultAdapter.Const.MkFlagsConst;
using static MK.ResultAdapter.MkResultDtoDictionaryExtension;

namespace EdoHandler.MessageHandler.Preparer.Description
{
    internal class CyrovelDescriptionCreator : DescriptionCreatorBase
    {
        public CyrovelDescriptionCreator(ILetterDescriptionCreator letterDescriptionCreator, IUnformalDocFlowTypes unformalDocFlowTypes)
            : base(letterDescriptionCreator, unformalDocFlowTypes) { }

        public override async Task<string> CreateDescription(TransactionType transactionType, Dictionary dictionary,
            IList<IDocumentWithContent> documents, string defaultValue = null)
        {
            // The doc-flow type is derived from the transaction type, and only unformal flows
            // continue to the letter-subject path.
            var docFlowType = transactionType.GetDocFlowType();
            if (!UnformalDocFlowTypes.IsUnformalDocFlowType(docFlowType))
                return dictionary.FirstOrDefaultTx(ReportName);

            var subject = await FindGetSubject(transactionType, documents);

            // For outgoing letters this prefix always makes subject non-empty, even when
            // FindGetSubject returned nothing. So the fallback below is reached only for incoming
            // letters.
            if (docFlowType.IsOut)
                subject = $"Письмо в {docFlowType.GetDepartmentType().Name}: {subject}";

            if (string.IsNullOrEmpty(subject))
                subject = $"Письмо {(docFlowType.IsOut ? "в" : "из")} {docFlowType.GetDepartmentType().Name}";

            // Caps the result at 255 characters; for example, a 300-character subject keeps its
            // first 255.
            if (subject.Length > 255)
                subject = subject.Substring(0, 255);

            return subject;
        }
    }
}
