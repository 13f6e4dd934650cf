/*
 * Binds the shared FSS SOAP envelope building to the AnswerToRequestCheckForMat type. The
 * transaction builder selects this instance by that key and pairs it with the packaging settings
 * whose TypeForOperate has the same value.
 */
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using FileProvider.Interfaces;
using TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc;
using TransactionBuilder.Interfaces.Filler;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs
{
    /// <summary>
    ///  Описание документа ответа на запрос
    /// </summary>
    public class AnswerToRequestCheckDocBuilder : SubNoticeFssBaseDocBuilder
    {
        public AnswerToRequestCheckDocBuilder(IDocInfoFiller docInfoFiller, IFileProvider fileProvider) : base(docInfoFiller, fileProvider)
        {   
        }

        public override SubNotifyFssDocType TypeOf => SubNotifyFssDocType.AnswerToRequestCheckForMat;

       
    }
}
