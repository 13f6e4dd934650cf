/*
 * Packaging settings for InformationMessageAboutTheEventOfTheQuarterFor5Part60Doc documents, taken
 * unchanged from the base description and looked up under that key.
 */
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Common.Interfaces.Enums;
namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc
{
    /// <summary>
    /// Описание документа информации о событии
    /// </summary>
    public class InformationAboutLifeEvents : BaseDocDescInfo
    {
        public override SubNotifyFssDocType TypeForOperate => SubNotifyFssDocType.InformationMessageAboutTheEventOfTheQuarterFor5Part60Doc;
        
    }
}
