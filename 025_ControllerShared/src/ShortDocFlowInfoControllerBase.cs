using System.Threading.Tasks;
using Controller.Shared.Infrastructure;
using Controller.Shared.Models;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;
using Services.Shared.Interfaces;
using Services.Shared.Models;

namespace Controller.Shared
{
    /// <summary>
    /// Контроллер получения основной информации о доккументообороте для отображения в таблице
    /// </summary>
    public class ShortDocFlowInfoControllerBase<TDocFlow> : RouteHandlerBase where TDocFlow : DocFlowBase
    {
        /// <summary>
        /// Сервис по сбору информации о электронном документообороте
        /// </summary>
        private readonly IDocFlowShortInfoCollector<TDocFlow> _docFlowBaseInfoCollector;
        
        /// <summary>
        /// Обработчик исключительной ситуации для операции по умолчанию
        /// </summary>
        private readonly IHandleErrorProcessor _handleErrorProcessor;

        /// <summary>
        /// The collector is typed by the same document flow type as the handler, so each flow type
        /// gets its own collector.
        /// </summary>
        public ShortDocFlowInfoControllerBase(IHandleErrorProcessor handleErrorProcessor,
            IDocFlowShortInfoCollector<TDocFlow> docFlowBaseInfoCollector)
        {
            _handleErrorProcessor = handleErrorProcessor;
            _docFlowBaseInfoCollector = docFlowBaseInfoCollector;
        }

        /// <summary>
        /// Получить основную информацию о ДО
        /// </summary>
        /// <param name="docFlowId">id документа</param>
        /// <returns></returns>
        [TxRoute("shortDocFlowInfo")]
        public Task<IHandlerResult> GetAllDocFlowInfo(long docFlowId) => _handleErrorProcessor.ProcessErrorAsync(OperationDesc.DocFlowCommonInfo, async () =>
        {
            // Calls the virtual method so a subclass can change or extend the data without
            // redefining the route.
            var result = await LoadDocFlowShortInfo(docFlowId);
            return OkResult(result);
        });

        /// <summary>
        /// Функция по получению основной информации о ДО
        /// </summary>
        /// <param name="docFlowId"></param>
        /// <returns></returns>
        protected virtual async Task<DocFlowShortInfo> LoadDocFlowShortInfo(long docFlowId)
        {
            // Default behaviour: hand the call straight to the collector for this flow type.
            return await _docFlowBaseInfoCollector.LoadDocFlowShortInfo(docFlowId);
        }
    }
}
