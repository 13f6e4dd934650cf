using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor.PostProcessors;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.DocumentsProcessor.PostProcessors
{
    /// <summary>
    /// Класс обработчик документов по Росстату
    /// </summary>
    internal class StatDocumentPostProcessor : IDocumentPostProcessor
    {
        /// <summary>
        /// Департамент в рамках которого работает данный класс
        /// </summary>
        public DepartmentType SupportDepartType => ZalneTro.Departments.DepartmentType.Cyrovel;

        /// <summary>
        /// Обработка созданного контейнера
        /// </summary>
        /// <param name="container">Контейнер</param>
        /// <param name="mkResultAdapter">ММ</param>
        /// <returns>Задача</returns>
        public Task PostProcessAsync(ZalneTro.Abstractions.Container.IContainer container, IMkResultAdapter mkResultAdapter)
        {
            // Nothing is changed for Cyrovel. This processor gives Cyrovel an entry in the
            // factory, because GetProcessor throws for departments without one.
            return Task.CompletedTask;
        }
    }
}
