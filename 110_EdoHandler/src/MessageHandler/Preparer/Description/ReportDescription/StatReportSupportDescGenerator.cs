/*
 * Fills StatReportSupportDescription for Cyrovel report transactions and switches fields on the
 * FnsToCyrovel flag: an accounting variant when it is set, a statistical variant otherwise.
 */
using OnlineMK.Models.Out.Dict;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription;
using EdoHandler.Regulations.Models.DescGenerator.Department.Stat.Report;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using CyrovelReport = ZalneTro.Departments.CYROVEL.DocFlow.Report;
using static MK.ResultAdapter.Const.MkFlagsConst;
using static MK.ResultAdapter.MkResultDtoDictionaryExtension;

namespace EdoHandler.MessageHandler.Preparer.Description.ReportDescription
{
    /// <summary>
    /// Генератор данных для поддержки статистической транзакции
    /// </summary>
    internal class StatReportSupportDescGenerator : ITransactionSupportDescGenerator
    {
        public TransactionType SupportTransactionType => CyrovelReport.TransactionType.Report;

        public object GenerateData(IContainer container, Dictionary mainDicDoc)
        {
            // Only the exact value 1 sets the flag; any other or missing value is treated as
            // statistical.
            var isFns = mainDicDoc.FirstOrDefaultTx(FnsToCyrovel) == "1";
            var formName = mainDicDoc.FirstOrDefaultTx(ReportName);

            // A statistical report without a name gets one built from its Okud value; for example,
            // Okud 0601009 gives "Форма по ОКУД 0601009". Flagged reports keep the name as read,
            // even when it is empty.
            if (!isFns && string.IsNullOrEmpty(formName))
                formName = "Форма по ОКУД " + mainDicDoc.FirstOrDefaultTx(Okud);

            // Flagged reports use Knd, period number 1 and a yearly period type. Statistical ones
            // use CyrovelReportCode, ReportPeriod and a monthly type. ReportNumber is 3 in both
            // cases.
            return new StatReportSupportDescription
            {
                ReportType = isFns ? "бухгалтерский" : "статистический",

                FormName = formName,

                FormId = !isFns ? mainDicDoc.FirstOrDefaultTx(CyrovelReportCode) : mainDicDoc.FirstOrDefaultTx(Knd),

                PeriodNumber = isFns ? "1" : mainDicDoc.FirstOrDefaultTx(ReportPeriod),

                PeriodType = isFns ? "год" : "месяц",

                ReportNumber = "3"
            };
        }
    }
}
