/*
 * Specialises the base document-flow transaction manager for answers by giving the shared base no
 * MK result. Everything else, including the container, direction info, factories, data generator
 * and logger, is forwarded unchanged, so behaviour differs only where inherited code reads the MK
 * result.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.DirectionsInfo;

using Microsoft.Extensions.Logging;

using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers
{
    internal class AnswerBaseDbDocFlowTransactionManager : BaseDbDocFlowTransactionManager
    {
        /// <summary>
        /// The null passed as the MK result means inherited steps see no MK data. The logger is
        /// typed for the parent manager, so entries go under that manager's log category.
        /// </summary>
        public AnswerBaseDbDocFlowTransactionManager(
            IContainer workedContainer,
            DirectionInfo directionInfo,
            IDbTransInfoGeneratorFactory transInfoGeneratorFactory,
            IDbTransactionAdapterFactory dbTransactionAdapterFactory,
            IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory,
            IDbDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator,
            ILogger<BaseDbDocFlowTransactionManager> logger)
            : base(workedContainer,
                null,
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
