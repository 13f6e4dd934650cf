/*
 * FSS generator for the Subscription.RequestFSS transaction. It contributes only its transaction
 * type and a fixed Type label to the fields that BaseFssSupportDescGenerator builds.
 */
using Config.Interfaces;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription;
using EdoHandler.Regulations.Models.DescGenerator.Department.Fss;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using Subscription = ZalneTro.Departments.FSS.DocFlow.Subscription;

namespace EdoHandler.MessageHandler.Preparer.Description.FssDescriptionGenerators
{
    internal class RequestFSSSupportDescGenerator : BaseFssSupportDescGenerator
    {
        public RequestFSSSupportDescGenerator(IWebAppConfig webAppConfig) : base(webAppConfig)
        {
        }

        public override TransactionType SupportTransactionType => Subscription.TransactionType.RequestFSS;

        /// <summary>
        /// The constant label does not depend on the dictionary.
        /// </summary>
        protected override string GetDocumentType(Dictionary mainDicDoc)
        {
            return "ЗапросФСС";
        }
    }
}
