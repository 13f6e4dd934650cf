/*
 * Supplies the description for PFR doc flows. An EFS report transaction gets a fixed label, and
 * any other transaction gets the caller's default value. The list overload forwards to the
 * single-document overload.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using PfrReportEfs = ZalneTro.Departments.PFR.DocFlow.ReportEfs;

namespace EdoHandler.MessageHandler.Preparer.Description.DocFlowNameGenerators
{
    internal class PfrDescriptionGenerator : DescriptionCreatorBase
    {
        public PfrDescriptionGenerator(ILetterDescriptionCreator letterDescriptionCreator, IUnformalDocFlowTypes unformalDocFlowTypes)
            : base(letterDescriptionCreator, unformalDocFlowTypes) { }


        public override async Task<string> CreateDescription(TransactionType transactionType, Dictionary dictionary,
            IList<IDocumentWithContent> documents, string defaultValue = null)
        {
            // An empty list passes a null document, which the single-document overload never
            // reads.
            return await CreateDescription(transactionType, dictionary, documents.FirstOrDefault(), defaultValue);
        }

        public override Task<string> CreateDescription(TransactionType transactionType, Dictionary dictionary,
            IDocumentWithContent document, string defaultValue = null)
        {
            // Neither the dictionary nor the document affects the result; only the transaction
            // type is checked. defaultValue is null when the caller omits it.
            if (transactionType == PfrReportEfs.TransactionType.ReportEfs)
                return Task.FromResult("ЕФС-1");

            return Task.FromResult(defaultValue);
        }
    }
}
