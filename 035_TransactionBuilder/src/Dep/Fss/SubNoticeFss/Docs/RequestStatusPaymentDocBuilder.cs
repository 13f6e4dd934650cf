/*
 * Binds the shared SOAP envelope building to the RequestStatusPaymentForMat type. All behaviour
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
    /// Запрос о выделении кода страхователя
    /// </summary>
    public class RequestStatusPaymentDocBuilder : SubNoticeFssBaseDocBuilder
    {
      

        public RequestStatusPaymentDocBuilder(IDocInfoFiller docInfoFiller, IFileProvider fileProvider) : base(
            docInfoFiller, fileProvider)
        {
        }

        /// <summary>
        /// Factory key, which also picks the envelope's message type and names the file
        /// RequestStatusPaymentForMat_Soap.xml.
        /// </summary>
        public override SubNotifyFssDocType TypeOf => SubNotifyFssDocType.RequestStatusPaymentForMat;


    }
}
