/*
 * FSS generator for the RequestSickLeave.RequestELN transaction. It fixes that transaction type
 * and a constant Type label, while BaseFssSupportDescGenerator fills every other field from the
 * dictionary.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription;
using EdoHandler.Regulations.Models.DescGenerator.Department.Fss;
using Config.Interfaces;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using RequestSickLeave = ZalneTro.Departments.FSS.DocFlow.RequestSickLeave;

namespace EdoHandler.MessageHandler.Preparer.Description.FssDescriptionGenerators
{
    internal class RequestELNSupportDescGenerator : BaseFssSupportDescGenerator
    {
        public RequestELNSupportDescGenerator(IWebAppConfig webAppConfig) : base(webAppConfig)
        {
        }

        public override TransactionType SupportTransactionType => RequestSickLeave.TransactionType.RequestELN;

        /// <summary>
        /// Returns the same label for every dictionary.
        /// </summary>
        protected override string GetDocumentType(Dictionary mainDicDoc)
        {
            return "Запрос больничного";
        }
    }
}
