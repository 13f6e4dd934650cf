/*
 * Binds the shared SOAP envelope building to the quarter event information document type. All
 * logic stays in the base builder.
 */
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using FileProvider.Interfaces;
using TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc;
using TransactionBuilder.Interfaces.Filler;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs
{
    /// <summary>
    ///  Заполняет документ информации о событии
    /// </summary>
    public class InformationAboutLifeEventsDocBuilder : SubNoticeFssBaseDocBuilder
    {
       
        public InformationAboutLifeEventsDocBuilder(IDocInfoFiller docInfoFiller, IFileProvider fileProvider) : base(
            docInfoFiller, fileProvider)
        {
        }
        /// <summary>
        /// This key selects the builder in the transaction builder's factory, and it must equal the
        /// matching settings' TypeForOperate.
        /// </summary>
        public override SubNotifyFssDocType TypeOf => SubNotifyFssDocType.InformationMessageAboutTheEventOfTheQuarterFor5Part60Doc;
    }
}
