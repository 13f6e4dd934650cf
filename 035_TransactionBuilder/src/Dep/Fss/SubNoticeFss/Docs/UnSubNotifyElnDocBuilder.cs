using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using FileProvider.Interfaces;
using TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc;
using TransactionBuilder.Interfaces.Filler;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs
{
    /// <summary>
    ///  Документ уведомления об отмене ЭЛН
    /// </summary>
    public class UnSubNotifyElnDocBuilder : SubNoticeFssBaseDocBuilder
    {
        /// <summary>
        /// Factory key; it must match the UnSubNotifyElnDocBuilder settings class in DocDesc, which
        /// shares this name.
        /// </summary>
        public override SubNotifyFssDocType TypeOf => SubNotifyFssDocType.UnSubNotifyElnDoc;

        public UnSubNotifyElnDocBuilder(IDocInfoFiller docInfoFiller, IFileProvider fileProvider) :  base(docInfoFiller, fileProvider)
        {
        }
    }
}
