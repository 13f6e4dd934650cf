using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using FileProvider.Interfaces;
using TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc;
using TransactionBuilder.Interfaces.Filler;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs
{
    /// <summary>
    /// Уведомление застрахованного лица о невозможности формирования ЭЛН в результате невозможности получения 
    /// ответа на запрос МО о предоставлении кода страхователя
    /// </summary>
    public class SubNotifyEmplElnDocBuilder : SubNoticeFssBaseDocBuilder
    {
        /// <summary>
        /// Factory key; it must match DaForDocSubNotifyEmplEln.TypeForOperate so that the builder
        /// gets its file settings.
        /// </summary>
        public override SubNotifyFssDocType TypeOf => SubNotifyFssDocType.SubNotifyEmplElnDoc;
        
        public SubNotifyEmplElnDocBuilder(IDocInfoFiller docInfoFiller, IFileProvider fileProvider) : base(docInfoFiller, fileProvider)
        {
        }
    }
}
