using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using FileProvider.Interfaces;
using TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc;
using TransactionBuilder.Interfaces.Filler;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs
{
    /// <summary>
    ///  Документ уведомления застрахованного лица об отмене ЭЛН
    /// </summary>
    public class UnSubNotifyEmlpElnDocBuilder : SubNoticeFssBaseDocBuilder
    {
        /// <summary>
        /// Factory key; it must match UnSubNotifyEmlEln.TypeForOperate so that this builder and its
        /// settings pair up.
        /// </summary>
        public override SubNotifyFssDocType TypeOf => SubNotifyFssDocType.UnSubNotifyEmlpElnDoc;

        public UnSubNotifyEmlpElnDocBuilder(IDocInfoFiller docInfoFiller, FileProvider.Interfaces.IFileProvider fileProvider) : base(docInfoFiller, fileProvider)
        {
        }
    }
}
