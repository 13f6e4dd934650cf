/*
 * FSS generator for the SickLeave.InsurerInformationELN transaction. It fixes only the transaction
 * type and a constant Type label; BaseFssSupportDescGenerator fills the remaining fields.
 */
using Config.Interfaces;
using EdoHandler.Regulations.Models.DescGenerator.Department.Fss;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using SickLeave = ZalneTro.Departments.FSS.DocFlow.SickLeave;

namespace EdoHandler.MessageHandler.Preparer.Description.FssDescriptionGenerators
{
    internal class InsurerInformationELNSupportDescGenerator : BaseFssSupportDescGenerator
    {
        public InsurerInformationELNSupportDescGenerator(IWebAppConfig webAppConfig) : base(webAppConfig)
        {
        }

        public override TransactionType SupportTransactionType => SickLeave.TransactionType.InsurerInformationELN;

        /// <summary>
        /// The label is constant and does not depend on the dictionary.
        /// </summary>
        protected override string GetDocumentType(Dictionary mainDicDoc)
        {
            return "Реестр сведений страхователя в больничном";
        }
    }
}
