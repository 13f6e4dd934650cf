/*
 * FSS generator for the RequestPOVED transaction of the main-economic-activity confirmation flow.
 * It supplies only the transaction type and a constant Type label; BaseFssSupportDescGenerator
 * fills the rest.
 */
using Config.Interfaces;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription;
using EdoHandler.Regulations.Models.DescGenerator.Department.Fss;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using MainEconomicActivity = ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity;

namespace EdoHandler.MessageHandler.Preparer.Description.FssDescriptionGenerators
{
    internal class RequestPOVEDSupportDescGenerator : BaseFssSupportDescGenerator
    {
        public RequestPOVEDSupportDescGenerator(IWebAppConfig webAppConfig) : base(webAppConfig)
        {
        }

        public override TransactionType SupportTransactionType => MainEconomicActivity.TransactionType.RequestPOVED;

        /// <summary>
        /// The dictionary is not read, and every call returns the same label.
        /// </summary>
        protected override string GetDocumentType(Dictionary mainDicDoc)
        {
            return "Подтверждение основного вида деятельности";
        }
    }
}
