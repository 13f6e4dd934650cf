/*
 * Closes the generic transaction manager base over this type itself and adds no behaviour, so
 * every step comes from the base. The constructor forwards its container, MK result, direction
 * info, transaction-info and adapter factories, data generator and logger in the same order it
 * receives them. Subclasses that inherit from it reuse the whole inherited pipeline unchanged.
 */
using EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Abstract;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DirectionsInfo;

using Microsoft.Extensions.Logging;

using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers
{
    internal class BaseDbDocFlowTransactionManager : DbDocFlowTransactionManagerBase<BaseDbDocFlowTransactionManager>
    {
        /// <summary>
        /// The MK result may arrive as null, as it does from the answer manager, and is handed to
        /// the base as is.
        /// </summary>
        public BaseDbDocFlowTransactionManager(
            IContainer workedContainer,
            IMkResultAdapter mkResult,
            DirectionInfo directionInfo,
            IDbTransInfoGeneratorFactory transInfoGeneratorFactory,
            IDbTransactionAdapterFactory dbTransactionAdapterFactory,
            IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory,
            IDbDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator,
            ILogger<BaseDbDocFlowTransactionManager> logger)
            : base(workedContainer,
                mkResult,
                directionInfo,
                transInfoGeneratorFactory,
                dbTransactionAdapterFactory,
                dbDocFlowsAdapterFactory,
                dbDocFlowAdapterDataGenerator,
                logger)
        {
        }
    }
}
