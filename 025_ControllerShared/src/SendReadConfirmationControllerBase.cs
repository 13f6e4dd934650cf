using System;
using System.Threading.Tasks;
using Controller.Shared.Infrastructure;
using Controller.Shared.Models;
using Db.Interfaces.Entities.MainDb.DocFlows;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ReadingConfirmationContainerSender;
using Microsoft.AspNetCore.Mvc;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;

namespace Controller.Shared
{
    /// <summary>
    /// Контроллер для отправки подтверждения о прочтении уведомления
    /// </summary>
    public class SendReadConfirmationControllerBase<TDocFlow> : RouteHandlerBase where TDocFlow : DocFlowBase
    {
        /// <summary>
        /// Сервис занимающийся подготовкой к отправке квитанций Уведомление о получении
        /// </summary>
        private readonly IReadingConfirmationContainerSender _readingConfirmationContainerSender;
        
        /// <summary>
        /// Обработчик исключительной ситуации для операции по умолчанию
        /// </summary>
        private readonly IHandleErrorProcessor _handleErrorProcessor;

        /// <summary>
        /// One instance serves any document flow; the flow id comes with each call.
        /// </summary>
        public SendReadConfirmationControllerBase(IReadingConfirmationContainerSender readingConfirmationContainerSender,
            IHandleErrorProcessor handleErrorProcessor)
        {
            _readingConfirmationContainerSender = readingConfirmationContainerSender;
            _handleErrorProcessor = handleErrorProcessor;
        }
        /// <summary>
        /// Положить на отправку подтверждение о получении уведомления
        /// </summary>
        /// <param name="docFlowId"></param>
        /// <returns></returns>
        [TxRoute("sendConfirmationNoticeFss")]
        public Task<IHandlerResult> SendAnswer(long docFlowId) => _handleErrorProcessor.ProcessErrorAsync(OperationDesc.SendAnswer, async () =>
        {
            // Whatever PrepareAsync returns is passed back to the caller unchanged. Exceptions
            // from it are reported through the error handler under SendAnswer.
            var result = await _readingConfirmationContainerSender.PrepareAsync(docFlowId);
            return OkResult(result);
        });

    }
}
