/*
 * Packaging settings for InformationAboutTheInsuredDoc documents, taken unchanged from the base
 * description and looked up under that key.
 */
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc
{
    /// <summary>
    ///  Сведения об страхователе
    /// </summary>
    public class InformationAboutTheInsured : BaseDocDescInfo
    {
        public override SubNotifyFssDocType TypeForOperate => SubNotifyFssDocType.InformationAboutTheInsuredDoc;
    }
}
