/*
 * Gives controllers of any document flow type two routes, transactions and transaction. Each route
 * asks the transaction collector of its flow type and wraps the answer in an OK result. Both run
 * inside the error processor under the same transaction phrase, so a failure in either is reported
 * alike.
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
    /// Базовый класс контроллера, предоставляющего транзакции документооборота
    /// </summary>
    public abstract class TransInfoControllerBase<TDocFlow> : RouteHandlerBase where TDocFlow : DocFlowBase
    {
        private readonly IHandleErrorProcessor _handleErrorProcessor;
        /// <summary>
        /// Loads the transactions of a flow: the whole list by flow id, or a single one by flow id
        /// and transaction id.
        /// </summary>
        private readonly ITransactionCollector<TDocFlow> _transactionCollector;

        /// <summary>
        /// Derived controllers pass in the error processor and the collector bound to their own
        /// flow type.
        /// </summary>
        protected TransInfoControllerBase(IHandleErrorProcessor handleErrorProcessor, ITransactionCollector<TDocFlow> transactionCollector)
        {
            _handleErrorProcessor = handleErrorProcessor;
            _transactionCollector = transactionCollector;
        }

        /// <summary>
        /// Все транзакции документооборота
        /// </summary>
        [TxRoute("transactions")]
        public Task<IHandlerResult> LoadAllTransaction(long docFlowId) => _handleErrorProcessor.ProcessErrorAsync(OperationDesc.DocFlowTransaction, async () =>
            OkResult(await _transactionCollector.LoadAllTransaction(docFlowId)));

        /// <summary>
        /// Одна транзакция документооборота с её ответом
        /// </summary>
        [TxRoute("transaction")]
        public Task<IHandlerResult> LoadOneTransaction(long docFlowId, long transactionId) => _handleErrorProcessor.ProcessErrorAsync(OperationDesc.DocFlowTransaction, async () =>
            OkResult(await _transactionCollector.LoadOneTransaction(docFlowId, transactionId)));
    }
}
