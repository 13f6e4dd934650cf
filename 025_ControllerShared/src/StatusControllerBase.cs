/*
 * Gives controllers of any document flow type a changeReadStatus route. The call goes to the
 * database operation of that flow type, its answer is wrapped in an OK result, and any error is
 * passed to the error processor under the read-status operation phrase.
 */
using System.Threading.Tasks;
using Controller.Shared.Infrastructure;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;
using Services.Shared.Interfaces;

namespace Controller.Shared
{
    /// <summary>
    /// Базовый класс контроллера, меняющего статус документооборота
    /// </summary>
    public abstract class StatusControllerBase<TDocFlow> : RouteHandlerBase where TDocFlow : DocFlowBase
    {
        /// <summary>
        /// Performs the status change in the database for the flow type TDocFlow.
        /// </summary>
        private readonly IDbOperation<TDocFlow> _dbOperation;
        private readonly IHandleErrorProcessor _handleErrorProcessor;

        /// <summary>
        /// Derived controllers supply both services for their own flow type, and the base keeps
        /// them for its routes.
        /// </summary>
        protected StatusControllerBase(IDbOperation<TDocFlow> dbOperation, IHandleErrorProcessor handleErrorProcessor)
        {
            _dbOperation = dbOperation;
            _handleErrorProcessor = handleErrorProcessor;
        }

        /// <summary>
        /// Переключить статус прочтения; возвращает новый статус
        /// </summary>
        [TxRoute("changeReadStatus")]
        public Task<IHandlerResult> ChangeReadStatus(long docFlowId) => _handleErrorProcessor.ProcessErrorAsync(OperationDesc.DocFlowReadChangeStatus, async () =>
            OkResult(await _dbOperation.ChangeReadStatus(docFlowId)));
    }
}
