/*
 * Manages transactions for error-message document flows on top of the shared base. It swaps in
 * error-message data when the document-flow record is created. After the inherited progress
 * update, it also flips the read flag of the linked flow. Both overrides take the flow id and type
 * from the package in the worked container, so the container must already hold that package.
 */
using System;
using System.Threading.Tasks;

using EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Abstract;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.MessageHandler.Models;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DirectionsInfo;

using Microsoft.Extensions.Logging;

using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers
{
    internal class ErrorDbDocFlowTransactionManager : DbDocFlowTransactionManagerBase<ErrorDbDocFlowTransactionManager>
    {
        public ErrorDbDocFlowTransactionManager(
            IContainer workedContainer,
            IMkResultAdapter mkResult,
            DirectionInfo directionInfo,
            IDbTransInfoGeneratorFactory transInfoGeneratorFactory,
            IDbTransactionAdapterFactory dbTransactionAdapterFactory,
            IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory,
            IDbDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator,
            ILogger<ErrorDbDocFlowTransactionManager> logger)
            : base(workedContainer, mkResult, directionInfo, transInfoGeneratorFactory, dbTransactionAdapterFactory,
                dbDocFlowsAdapterFactory, dbDocFlowAdapterDataGenerator, logger)
        {
        }

        /// <summary>
        /// The data is built synchronously and wrapped in a completed task. The box name and sent
        /// date come from the caller, and the flow id and type come from the current package.
        /// </summary>
        protected override Task<Regulations.Models.DbDocFlowsAdapter.DbDocFlowsAdapterData> CreateDocFlowDataAsync(string boxName, DateTime sentDate)
        {
            return Task.FromResult(DbDocFlowAdapterDataGenerator.GenerateErrorMessageData(new ErrorMessageDataParams
            {
                BoxName = boxName,
                Date = sentDate,
                DocFlowId = WorkContainer.Package.DocFlowId,
                DocFlowType = WorkContainer.Package.DocFlowType,
            }));
        }

        public override async Task UpdateProgressAsync(DocumentType mainDocumentType, long transactionId)
        {
            // The base progress update runs first and is awaited, so any exception it raises
            // propagates and the read-status change is skipped.
            await base.UpdateProgressAsync(mainDocumentType, transactionId);
            try
            {
                // Passing false as the read flag marks the linked flow as unread in the
                // organisation's own box, so the owner sees that an error message arrived.
                await DbDocFlowAdapter
                    .ChangeReadStatus(WorkContainer.Package.DocFlowType, WorkContainer.Package.DocFlowId, false, DirectionInfo.OrgInfo.BoxName);
            }
            catch (Exception e)
            {
                // A failure here is only logged as a warning and not rethrown, so the progress
                // update already written by the base still stands.
                Logger.LogWarning("При обновлении статуса связанного ЭДО с ЭДО Сообщение об ошибке", e);
            }
        }
    }
}
