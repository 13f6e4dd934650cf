/*
 * Builds support-description data for RPN report transactions. The form name and period are copied
 * from the main document's dictionary, and OrgInfo comes from OrgInfoExtractor.
 */
using OnlineMK.Models.Out.Dict;
using EdoHandler.MessageHandler.Extension;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription;
using EdoHandler.Regulations.Models.DescGenerator.Department.Rpn.Report;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using RpnReport = ZalneTro.Departments.RPN.DocFlow.Report;
using static MK.ResultAdapter.Const.MkFlagsConst;
using static MK.ResultAdapter.MkResultDtoDictionaryExtension;

namespace EdoHandler.MessageHandler.Preparer.Description.ReportDescription
{
    /// <summary>
    /// Генератор данных для поддержки РПН
    /// </summary>
    internal class RpnReportSupportDescGenerator : ITransactionSupportDescGenerator
    {
        /// <summary>
        /// TransactionSupportDescGeneratorFactory keys this generator by ReportRPN, so the
        /// generator serves only that transaction type.
        /// </summary>
        public TransactionType SupportTransactionType => RpnReport.TransactionType.ReportRPN;

        public object GenerateData(IContainer container, Dictionary mainDicDoc)
        {
            // Each call returns a new RpnReportSupportDescription built from the current
            // dictionary.
            return new RpnReportSupportDescription
            {
                FormName = mainDicDoc.FirstOrDefaultTx(ReportName),
                Period = mainDicDoc.FirstOrDefaultTx(ReportPeriod),
                OrgInfo = mainDicDoc.OrgInfoExtractor()
            };
        }
    }
}
