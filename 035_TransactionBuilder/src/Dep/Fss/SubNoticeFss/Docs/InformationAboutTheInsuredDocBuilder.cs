/*
 * Binds the shared SOAP envelope building to the InformationAboutTheInsuredDoc type. All behaviour
 * comes from the base builder.
 */
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using FileProvider.Interfaces;
using TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc;
using TransactionBuilder.Interfaces.Filler;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs
{
    /// <summary>
    ///  Информация о страхователи 
    /// </summary>
    public class InformationAboutTheInsuredDocBuilder : SubNoticeFssBaseDocBuilder
    {
        public InformationAboutTheInsuredDocBuilder(IDocInfoFiller docInfoFiller, IFileProvider fileProvider) : base(docInfoFiller, fileProvider)
        {
        }

        /// <summary>
        /// Factory key, which also sets the envelope's message type and the saved file name, here
        /// InformationAboutTheInsuredDoc_Soap.xml.
        /// </summary>
        public override SubNotifyFssDocType TypeOf => SubNotifyFssDocType.InformationAboutTheInsuredDoc;
    }
}
