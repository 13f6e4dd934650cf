/*
 * FSS generator for the ordinary report transaction. Unlike the other FSS generators, it derives
 * the Type label from the dictionary's Knd value.
 */
using EdoHandler.MessageHandler.Extension;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription;
using EdoHandler.Regulations.Models.DescGenerator.Department.Fss;
using Config.Interfaces;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using FssReport = ZalneTro.Departments.FSS.DocFlow.Report;
using static MK.ResultAdapter.Const.MkFlagsConst;
using static MK.ResultAdapter.MkResultDtoDictionaryExtension;


namespace EdoHandler.MessageHandler.Preparer.Description.FssDescriptionGenerators
{
    internal class ReportSupportDescGenerator : BaseFssSupportDescGenerator
    {
        public ReportSupportDescGenerator(IWebAppConfig webAppConfig) : base(webAppConfig)
        {
        }

        public override TransactionType SupportTransactionType => FssReport.TransactionType.Report;
        protected override string GetDocumentType(Dictionary mainDicDoc)
        {
            // Only the exact value REESTR selects the register label. Any other value, including
            // an empty or missing one, gives the reporting label.
            var kndStr = mainDicDoc.FirstOrDefaultTx(Knd);

            return kndStr == "REESTR" ? "Реестр" : "Отчетность";
        }
    }
}
