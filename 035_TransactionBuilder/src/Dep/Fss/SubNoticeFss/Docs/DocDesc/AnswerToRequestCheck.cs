/*
 * Packaging settings for AnswerToRequestCheckForMat documents. The base class turns this type's
 * XML enum name into the file name.
 */
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc
{
    /// <summary>
    ///  Ответ на проверку введенных данных
    /// </summary>
    public class AnswerToRequestCheck : BaseDocDescInfo
    {
        
            
        public override SubNotifyFssDocType TypeForOperate => SubNotifyFssDocType.AnswerToRequestCheckForMat;
    }
}
