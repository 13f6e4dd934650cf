using System.Linq;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor.PostProcessors;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.DocumentsProcessor.PostProcessors
{
    /// <summary>
    /// Класс обработчик документов соц фонда
    /// </summary>
    internal class SocFundDocumentPostProcessor : IDocumentPostProcessor
    {
        /// <summary>
        /// Департамент в рамках которого работает данный класс
        /// </summary>
        public DepartmentType SupportDepartType => ZalneTro.Departments.DepartmentType.Pfr;

        /// <summary>
        /// Обработка созданного контейнера
        /// </summary>
        /// <param name="container">Контейнер</param>
        /// <param name="mkResultAdapter">ММ</param>
        /// <returns>Задача</returns>
        public Task PostProcessAsync(ZalneTro.Abstractions.Container.IContainer container, IMkResultAdapter mkResultAdapter)
        {
            // Only the first ReportEfs document is renamed. Any further documents of that type
            // keep their names.
            var docReportEfs = container.Documents.FirstOrDefault(q => q.DocumentType == ZalneTro.Departments.PFR.DocFlow.ReportEfs.DocumentType.ReportEfs);
            if (docReportEfs != null)
            {
                // The suffix is appended to the current name, so "report.xml" becomes
                // "report.xml.gz.enc". Running this twice on the same container appends it twice.
                docReportEfs.OriginalFileName = $"{docReportEfs.OriginalFileName}.gz.enc";
            }

            return Task.CompletedTask;
        }
    }
}
