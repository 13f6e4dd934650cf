using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using FileProvider.Interfaces;
using TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc;
using TransactionBuilder.Interfaces.Filler;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs
{
    /// <summary>
    /// Уведомление об отсутствии права на получение пособия по больничному листу
    /// </summary>
    public class SubNotifyElnDocBuilder : SubNoticeFssBaseDocBuilder
    {
        /// <summary>
        /// Factory key; it must match SubNoticeElnDocBaseData.TypeForOperate so that this builder
        /// and its settings pair up.
        /// </summary>
        public override SubNotifyFssDocType TypeOf => SubNotifyFssDocType.SubNotifyElnDoc;

        public SubNotifyElnDocBuilder(IDocInfoFiller docInfoFiller, IFileProvider fileProvider) : base(docInfoFiller, fileProvider)
        {
        }
    }
}
