/*
 * Post-processor for the Fss department. It rewrites, in place, the content of each container
 * document that the FSS message processor can pack, and leaves other documents untouched. Packing
 * draws on the main document dictionary of the passed result adapter. The work is synchronous, and
 * the returned task is already completed.
 */
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor.PostProcessors;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.DocumentsProcessor.PostProcessors
{
    /// <summary>
    /// Класс обработчик документов ФСС
    /// </summary>
    internal class FssDocumentPostProcessor : IDocumentPostProcessor
    {
        /// <summary>
        /// Фабрика обработки сообщения ФСС
        /// </summary>
        private readonly IFssMessageProcessor _fssMessageProcessor;

        public FssDocumentPostProcessor(IFssMessageProcessor fssMessageProcessor)
        {
            _fssMessageProcessor = fssMessageProcessor;
        }

        /// <summary>
        /// Департамент в рамках которого работает данный класс
        /// </summary>
        public DepartmentType SupportDepartType => ZalneTro.Departments.DepartmentType.Fss;

        /// <summary>
        /// Упаковка содержимого для ФСС
        /// </summary>
        /// <param name="container">Контейнер</param>
        /// <param name="mkResultAdapter">ММ</param>
        /// <returns></returns>
        public Task PostProcessAsync(ZalneTro.Abstractions.Container.IContainer container, IMkResultAdapter mkResultAdapter)
        {
            foreach (var doc in container.Documents)
            {
                // SupportPack decides by document type; unsupported documents keep their current
                // content.
                if (!_fssMessageProcessor.SupportPack(doc.DocumentType))
                {
                    continue;
                }

                // The packed content replaces doc.Content, so from here on the container carries
                // the packed message; if no documents are supported, the adapter is never read.
                doc.Content = _fssMessageProcessor.PackToMessage(doc, mkResultAdapter.MainDocumentDictionary);
            }

            return Task.CompletedTask;
        }
    }
}
