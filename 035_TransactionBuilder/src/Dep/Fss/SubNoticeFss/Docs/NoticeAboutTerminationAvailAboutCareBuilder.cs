/*
 * Binds the shared SOAP envelope building to the NoticeAboutTerminationAvailAboutCareForm type.
 * All behaviour comes from the base builder.
 */
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using FileProvider.Interfaces;
using TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc;
using TransactionBuilder.Interfaces.Filler;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs
{
    /// <summary>
    /// Уведомление о прекращении выплат пособий
    /// </summary>
    public class NoticeAboutTerminationAvailAboutCareBuilder : SubNoticeFssBaseDocBuilder
    {
        public NoticeAboutTerminationAvailAboutCareBuilder( IDocInfoFiller docInfoFiller, IFileProvider fileProvider) : base(docInfoFiller, fileProvider)
        {
        }

        /// <summary>
        /// Factory key that pairs this builder with the settings whose TypeForOperate has the same
        /// value, and that names the saved envelope.
        /// </summary>
        public override SubNotifyFssDocType TypeOf => SubNotifyFssDocType.NoticeAboutTerminationAvailAboutCareForm;
        
    }
}
