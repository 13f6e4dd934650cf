/*
 * Stores and updates document-flow records of type TDocFlow through a repository, finding each
 * record by doc flow id, doc flow type code and box name. SaveContentToDb first checks the data
 * with the subclass's CheckSupportObject. If no record with that key exists, it inserts one built
 * by CreateDocFlowDesc and AddInitialData. The update methods look up the record by the same key,
 * change its progress, visibility or read flag, and write it back with UpdateAsync. Progress is
 * kept as a JSON string: CreateDocFlowProgress builds the first one and BuildDocFlowProgress
 * rewrites it for each transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Common.ProgressEdo;
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using Helper.Static.Common.Serialization;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using EdoHandler.Regulations.Interfaces.Handlers.DbDocFlowsAdapter;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.Regulations.Handlers.DbDocFlowsAdapter.Base
{
    /// <summary>
    /// Стандартный адаптер для работы с ДО из БД на основе <see cref="DocFlowBase"/>
    /// </summary>
    internal abstract class DbDocFlowAdapterBase<TDocFlow>
        : IDbDocFlowAdapterDep, IDbDocFlowAdapter
        where TDocFlow : DocFlowBase
    {
        /// <summary>
        /// Every lookup in this class filters this repository by DocFlowId, the DocFlowType code
        /// and BoxName, so the stored column holds the type's code rather than the enum value.
        /// </summary>
        protected readonly IDocFlowsRepo<TDocFlow> DocFlowsRepo;
        protected readonly ILogger<DbDocFlowAdapterBase<TDocFlow>> Logger;
        /// <summary>
        /// Used by BuildDocFlowProgress to turn the stored Progress string back into an editable
        /// progress object.
        /// </summary>
        protected readonly IProgressFactory ProgressFactory;


        /// <summary> Тип поддерживаемых первичных данных  </summary>
        protected abstract Type SupportObjectType { get; }

        /// <summary>
        /// Тип поддерживаемого департамента
        /// </summary>
        public abstract DepartmentType SupportDepartmentType { get; }


        /// <summary>
        /// Проверка поддержки переданных данных
        /// </summary>
        protected abstract bool CheckSupportObject(DbDocFlowsAdapterData data);

        /// <summary>
        /// Создание ДО
        /// </summary>
        protected abstract TDocFlow CreateDocFlowDesc(
            DbDocFlowsAdapterData data,
            object supportObject);


        protected DbDocFlowAdapterBase(
            IDocFlowsRepo<TDocFlow> docFlowsRepo,
            ILogger<DbDocFlowAdapterBase<TDocFlow>> logger,
            IProgressFactory progressFactory)
        {
            DocFlowsRepo = docFlowsRepo;
            Logger = logger;
            ProgressFactory = progressFactory;
        }

        #region IDbDocFlowAdapter
        public async Task SaveContentToDb(DbDocFlowsAdapterData data)
        {
            // Rejects unsupported data before any database access; the message names the expected
            // SupportObjectType so a wrong subclass pairing is visible.
            if (!CheckSupportObject(data))
            {
                throw new NotSupportedException(
                    $"В обработчике [{GetType().Name}] ожидался тип дополнительного объекта " +
                    $"[{SupportObjectType.Name}] однако передан был не он!");
            }

            var isExists =
                await DocFlowsRepo.CountWhere(q =>
                        q.DocFlowId == data.DocFlowId &&
                        q.DocFlowType == data.DocFlowType.GetCode() &&
                        q.BoxName == data.BoxName) > 0;

            // Makes saving idempotent: a repeated call with the same id, type and box leaves the
            // existing record untouched, even if SupportObject differs.
            if (!isExists)
            {
                var docFlow = CreateDocFlowDesc(data, data.SupportObject);
                // Runs before InsertAsync, so whatever a subclass sets on docFlow here is part of
                // the single insert.
                await AddInitialData(docFlow, data.SupportObject);

                await DocFlowsRepo.InsertAsync(docFlow);
            }
        }


        /// <summary>
        /// Объявление доп. действий при создании ДО
        /// </summary>
        protected virtual Task AddInitialData(TDocFlow docFlow, object supportObject)
        {
            // The default adds nothing; subclasses override it to fill extra fields from the
            // support object.
            return Task.CompletedTask;
        }


        /// <summary>
        /// Uses the same count query as SaveContentToDb and returns true when at least one record
        /// matches the key.
        /// </summary>
        public async Task<bool> Any(string docFlowId, DocFlowType docFlowType, string boxName)
        {
            var isExists =
                await DocFlowsRepo.CountWhere(q =>
                    q.DocFlowId == docFlowId &&
                    q.DocFlowType == docFlowType.GetCode() &&
                    q.BoxName == boxName) > 0;

            return isExists;
        }


        public async Task UpdateProgressAsync(
            string docFlowId,
            DocFlowType docFlowType,
            TransactionType transactionType,
            DocumentType documentType,
            DocFlowState? docFlowState,
            string boxName)
        {
            // A null state means there is nothing to record, so the method returns without
            // querying the repository.
            if (docFlowState == null)
            {
                return;
            }

            var supportObject = await DocFlowsRepo.GetFirstWhereAsync(q =>
                q.DocFlowId == docFlowId &&
                q.DocFlowType == docFlowType.GetCode() &&
                q.BoxName == boxName);

            // A missing record is an error here; this method never creates one.
            if (supportObject == null)
            {
                throw new ArgumentException($"По переданному docFlowId " +
                                            $" [{docFlowId}] не найдено ДО для " +
                                            "обновления статуса по транзакции!");
            }

            // Transactions not hidden from the user mark the record unread so it shows as new;
            // hidden ones leave IsRead as it was.
            if (!transactionType.IsHideForUser)
            {
                supportObject.IsRead = false;
            }

            // BuildDocFlowProgress may also set DocFlowState on this same entity, so the new
            // progress JSON and the state are saved together by one UpdateAsync.
            supportObject.Progress = BuildDocFlowProgress(supportObject, transactionType, documentType,
                docFlowState.Value);
            await DocFlowsRepo.UpdateAsync(supportObject);
        }


        /// <summary>
        /// Takes the id, doc flow type and transaction type from container.Package and delegates to
        /// the key-based overload; the early null check avoids touching the package at all.
        /// </summary>
        public virtual async Task UpdateProgressAsync(
            IContainer container,
            IMkResultAdapter resultAdapter,
            DocumentType mainDocumentType,
            DocFlowState? docFlowState,
            string boxName)
        {
            if (docFlowState == null)
            {
                return;
            }

            await UpdateProgressAsync(
                container.Package.DocFlowId,
                container.Package.DocFlowType,
                container.Package.TransactionType,
                mainDocumentType,
                docFlowState,
                boxName
            );
        }


        /// <summary>
        /// Has no base behaviour and completes at once; subclasses override it when they keep a
        /// visible state description.
        /// </summary>
        public virtual async Task UpdateVisibleStateDescriptionAsync(
            IContainer container,
            IMkResultAdapter resultAdapter,
            DocumentType mainDocumentType,
            string boxName)
        {
        }


        public async Task MakeVisible(
            DocFlowType docFlowType,
            string docFlowId,
            string boxName)
        {
            // Always-error flows are never made visible; the return comes before the lookup, so a
            // missing record is not reported for them.
            if (docFlowType.IsAlwaysErrorDocFlow)
            {
                return;
            }

            var supportObject = await DocFlowsRepo.GetFirstWhereAsync(q =>
                q.DocFlowId == docFlowId &&
                q.DocFlowType == docFlowType.GetCode() &&
                q.BoxName == boxName);

            if (supportObject == null)
            {
                throw new ArgumentException($"По переданному docFlowId " +
                                            $" [{docFlowId}] не найдено ДО для " +
                                            "установки статуса видимости!");
            }

            // Only ever sets the flag to true; nothing in this class hides a record again.
            supportObject.IsVisible = true;
            await DocFlowsRepo.UpdateAsync(supportObject);
        }


        public async Task ChangeReadStatus(
            DocFlowType docFlowType,
            string docFlowId,
            bool isRead,
            string boxName)
        {
            // For ordinary types the exact type code must match; for an always-error type the
            // filter instead takes the first record with the same id and box whose type code is
            // different.
            var supportObject = await DocFlowsRepo.GetFirstWhereAsync(q =>
                q.DocFlowId == docFlowId &&
                q.BoxName == boxName &&
                (!docFlowType.IsAlwaysErrorDocFlow
                    ? q.DocFlowType == docFlowType.GetCode()
                    : q.DocFlowType != docFlowType.GetCode()));

            if (supportObject == null)
            {
                throw new ArgumentException($"По переданному docFlowId " +
                                            $" [{docFlowId}] не найдено ДО для " +
                                            "установки статуса прочитанности!");
            }

            supportObject.IsRead = isRead;
            await DocFlowsRepo.UpdateAsync(supportObject);
        }
        #endregion

        #region Utils
        /// <summary>
        /// Создание документопотока в формате Json для сохранении в БД из составных элементов.
        /// </summary>
        /// <param name="docFlow">Текущий ДП.</param>
        /// <param name="transactionType">Финальный статус транзакции.</param>
        /// <param name="documentType">Финальный статус документа.</param>
        /// <param name="docFlowState">Статус документопотока.</param>
        /// <returns></returns>
        protected virtual string BuildDocFlowProgress(
            TDocFlow docFlow,
            TransactionType transactionType,
            DocumentType documentType,
            DocFlowState docFlowState)
        {
            // Parses the current stored JSON so that only the affected fields change and other
            // transaction states are preserved.
            var currentDocFlowProgress =
                ProgressFactory.CreateProgress(docFlow.Progress);
            // The common state and the entity's DocFlowState move only when the transaction or the
            // document is finished; for example, an unfinished transaction on an unfinished
            // document updates just the matching TransStates entries.
            if (transactionType.Finished || documentType.Finished)
            {
                currentDocFlowProgress.DocFlowCommonState = docFlowState;
                docFlow.DocFlowState = docFlowState;
            }

            // Every entry whose TransCode equals the transaction's code gets the new state; if
            // none match, the transaction states stay as they were.
            foreach (var progress in currentDocFlowProgress
                .TransStates
                .Where(q => q.TransCode == transactionType.Value.Code))
            {
                progress.TransactionState = docFlowState;
            }

            // Serialized with the same flag as CreateDocFlowProgress, so freshly created and
            // updated progress strings share one format.
            return JsonSerializerHelper.JsonSerialize(currentDocFlowProgress, true);
        }


        /// <summary>
        /// Создание нового прогресса для ДП
        /// </summary>
        /// <param name="docFlowId">Идентификатор ДП.</param>
        /// <param name="docFlowType">Тип ДП.</param>
        /// <returns>Сериализованный в строку прогресс</returns>
        protected virtual string CreateDocFlowProgress(
            string docFlowId,
            DocFlowType docFlowType)
        {
            // A new progress starts with common state Error and version 1 until later transactions
            // update it.
            var progress = new ProgressInfo()
            {
                DepartmentType = docFlowType.Value.BaseType.OldEnglishName,
                DocFlowId = docFlowId,
                DocFlowType = docFlowType.Value.Code,
                DocFlowCommonState = DocFlowState.Error,
                TransStates = new List<TransState>(),
                Version = 1
            };

            // Adds one entry per transaction type of the flow; code 1 starts as Success and all
            // others as Error, so codes 1, 2 and 3 give Success, Error, Error.
            foreach (var transitionState in docFlowType.GetTransactionType())
            {
                progress.TransStates.Add(new TransState()
                {
                    TransCode = transitionState.Value.Code,
                    TransactionState =
                        transitionState.Value.Code == 1
                            ? DocFlowState.Success
                            : DocFlowState.Error
                });
            }

            // Only returns the JSON; the caller must assign it to the entity's Progress before
            // saving.
            return JsonSerializerHelper.JsonSerialize(progress, true);
        }
        #endregion
    }
}
