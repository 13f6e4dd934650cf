/*
 * Updates the stored FSS document flow after a transaction is saved. PostProcessTransactionAsync
 * finds the flow that matches the package's DocFlowId, the code of its DocFlowType and the
 * direction's BoxName, and fails if there is none. It advances LastUpdateDate, lets a subclass
 * fill extra fields, and writes the entity back once if either step changed it. It then hands the
 * flow to the PostProcessByDocFlow hook. Both hooks do nothing here, so subclasses override them.
 */
using System;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.Extensions;
using Db.Interfaces.Interfaces.Dover.Repo;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.PoADb.Repo;
using EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Abstract;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssSickLeaveInfoInserter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.MessageHandler.Models;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using MK.ResultAdapter.Const;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments.FSS;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers.Fss
{
    /// <summary>
    /// Base manager for FSS flows: it adds the flow repository lookup and the two override points
    /// FillDocFlowData and PostProcessByDocFlow on top of the generic transaction manager.
    /// </summary>
    internal class FssDbDocFlowTransactionManager : DbDocFlowTransactionManagerBase<FssDbDocFlowTransactionManager>
    {
        /// <summary>
        /// Repository used to load the parent flow and to save it back when fields change;
        /// subclasses also query it.
        /// </summary>
        protected readonly IDocFlowsRepo<FssDocFlow> FssDocFlowsRepo;
        protected readonly IDocFlowResponseRepo<FssResponse> DocFlowResponseRepo;

        public FssDbDocFlowTransactionManager(IContainer workedContainer,
                                              IMkResultAdapter mkResult,
                                              DirectionInfo directionInfo,
                                              IDbTransInfoGeneratorFactory dbTransInfoGeneratorFactory,
                                              IDbTransactionAdapterFactory dbTransactionAdapterFactory,
                                              IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory,
                                              IDbDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator,
                                              ILogger<FssDbDocFlowTransactionManager> logger,
                                              IDocFlowsRepo<FssDocFlow> fssDocFlowsRepo,
                                              IDocFlowResponseRepo<FssResponse> docFlowResponseRepo) : base(workedContainer, mkResult,
                                                                                                            directionInfo,
                                                                                                            dbTransInfoGeneratorFactory,
                                                                                                            dbTransactionAdapterFactory,
                                                                                                            dbDocFlowsAdapterFactory,
                                                                                                            dbDocFlowAdapterDataGenerator,
                                                                                                            logger)
        {
            FssDocFlowsRepo = fssDocFlowsRepo;
            DocFlowResponseRepo = docFlowResponseRepo;
        }

        /// <summary>
        /// Throws if MkResult is null, even though this base class never reads MkResult itself.
        /// This stops post-processing for a transaction that has no parsed document data.
        /// </summary>
        protected override async Task PostProcessTransactionAsync(TransInfo transInfo, long transactionId)
        {
            if (MkResult == null)
            {
                throw new Exception("Ошибка. Не переданы данные для документа в менеджер ФСС для постобработки!");
            }

            // Matches on all three keys, so a flow with the same DocFlowId in another box is not
            // picked up.
            FssDocFlow? fssDocFlow = await FssDocFlowsRepo.GetFirstWhereAsync(r => r.DocFlowId == WorkContainer.Package.DocFlowId
                                                                                && r.DocFlowType == WorkContainer.Package.DocFlowType.GetCode()
                                                                                && r.BoxName == DirectionInfo.OrgInfo.BoxName);
            if (fssDocFlow == null)
            {
                throw new Exception($"Не найден родительский документооборот для транзакции {WorkContainer.Package.TransactionType}");
            }

            // Sets the date first so that the single UpdateAsync below saves both the date and any
            // fields filled by the subclass.
            bool needUpdate = SetLastUpdateTime(fssDocFlow, transInfo.DbTransInfo.Date);

            // The non-short-circuit |= means FillDocFlowData always runs, even when the date
            // already forced an update.
            needUpdate |= await FillDocFlowData(fssDocFlow);

            if (needUpdate)
            {
                await FssDocFlowsRepo.UpdateAsync(fssDocFlow);
            }

            // Runs after the save, so overrides see the flow with its updated fields, and it runs
            // whether or not anything was saved.
            await PostProcessByDocFlow(fssDocFlow, transInfo, transactionId);
        }

        /// <summary>
        /// Default hook: changes nothing and returns false, so no update is forced.
        /// </summary>
        protected virtual Task<bool> FillDocFlowData(FssDocFlow fssDocFlow)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Only later transactions move the date forward, and only if the new date is strictly
        /// newer. For example, a stored 10:00 and a transaction at 09:00 leave 10:00 and return
        /// false. The first transaction of a flow never changes it.
        /// </summary>
        private bool SetLastUpdateTime(FssDocFlow fssDocFlow, DateTime dateTime)
        {
            if (!WorkContainer.Package.TransactionType.IsFirstTransaction && dateTime > fssDocFlow.LastUpdateDate)
            {
                fssDocFlow.LastUpdateDate = dateTime;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Default hook that does nothing once the flow has been saved.
        /// </summary>
        protected virtual Task PostProcessByDocFlow(FssDocFlow fssDocFlow, TransInfo transInfo, long transactionId)
        {
            return Task.CompletedTask;
        }
    }
}
