using System.Threading.Tasks;
using Controller.Shared.Infrastructure;
using Controller.Shared.Models;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Fss.Services.Interfaces;
using Microsoft.AspNetCore.Mvc;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;

namespace Controller.Shared
{
    /// <summary>
    /// Контроллер отправки ответных пакетов на проверку данных справочника
    /// </summary>
    public class SendResponseRequestCheckControllerBase<TDocFlow> : RouteHandlerBase where TDocFlow : DocFlowBase
    {
        /// <summary>
        /// Обработчик исключительной ситуации для операции по умолчанию
        /// </summary>
        private readonly IHandleErrorProcessor _handleErrorProcessor;
        
        
        /// <summary>
        /// Сервис подготовки ответного пакета на проверку данных справочника
        /// </summary>
        private readonly IFssResponseRequestCheckPrepareService _preparerService;

        public SendResponseRequestCheckControllerBase(IHandleErrorProcessor handleErrorProcessor,
        IFssResponseRequestCheckPrepareService preparerService)
        {
            _handleErrorProcessor = handleErrorProcessor;
            _preparerService = preparerService;
        }

        /// <summary>
        /// Запускает подготовку данных для пакета проверки справочника (одобрение сведений о ВУТ)
        /// </summary>
        /// <param name="idDocFlow">Id ДО для пакета на проверку данных Справочника</param>
        /// <param name="transactionId">Код транзакции</param>
        /// <returns></returns>
        [TxRoute("sendFssApproveCheckData")]
        public Task<IHandlerResult> SendApproveCheckData(long idDocFlow, int transactionId) => _handleErrorProcessor.ProcessErrorAsync(OperationDesc.SendAnswerRequestCheckData, async () =>
        {
            // Only the URL and the chain id are returned. PackageChainId goes out under the name
            // PackageId, so callers read that name.
            var result = await _preparerService.Approve(idDocFlow, transactionId);
            return OkResult(new
            {
                result.Url,
                PackageId = result.PackageChainId
            });
        });

        /// <summary>
        /// Запускает подготовку данных для пакета проверки справочника (сведения о ВУТ для запроса выплат)
        /// </summary>
        /// <param name="idDocFlow">Id ДО для пакета на проверку данных Справочника</param>
        /// <param name="transactionId">Код транзакции</param>
        [TxRoute("sendFssSalaryCheckData")]
        public Task<IHandlerResult> SendSalaryCheckData(long idDocFlow, int transactionId) => _handleErrorProcessor.ProcessErrorAsync(OperationDesc.SendSalaryRequestCheckData, async () =>
        {
            // Same response shape as the approve route, but errors are reported under their own
            // operation description.
            var result = await _preparerService.SalaryRequest(idDocFlow, transactionId);
            return OkResult(new
            {
                result.Url,
                PackageId = result.PackageChainId
            });
        });

        /// <summary>
        /// Запускает подготовку данных для пакета проверки справочника (отказ в приеме сведений о ВУТ)
        /// </summary>
        /// <param name="idDocFlow">Id ДО для пакета на проверку данных Справочника</param>
        /// <param name="transactionId">Код транзакции</param>
        /// <param name="textRefuse"></param>
        /// <returns></returns>
        [TxRoute("sendFssRefuseCheckData")]
        public Task<IHandlerResult> SendRefuseCheckData(long idDocFlow, string textRefuse, int transactionId) => _handleErrorProcessor.ProcessErrorAsync(OperationDesc.SendAnswerRequestCheckData, async () =>
        {
            // Nothing from Refuse is used here, so the caller gets true once it completes; a
            // failure goes through the error handler instead. The route takes the refusal text
            // before the transaction id, while the service takes it last. The text is passed on as
            // given, with no empty check here.
            await _preparerService.Refuse(idDocFlow, transactionId, textRefuse);
            return OkResult(true);
        });
    }
}
