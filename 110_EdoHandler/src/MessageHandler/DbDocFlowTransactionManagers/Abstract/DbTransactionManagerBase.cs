/*
 * Base for managers that turn a processed container and its result adapter into transaction
 * records and doc-flow state. The constructor picks transaction and doc-flow adapters by the
 * container's department and snapshots the document types. PrepareTransInfoAsync builds a
 * TransInfo, AddTransInfoAsync stores one and returns the new transaction id, and
 * PostProcessContainerAsync takes a TransInfo and transaction id to update progress, the visible
 * state description and subclass-specific data. ConnectTransactions links an answer transaction to
 * its parent. The doc-flow state is derived from the main document type and the MkFlagsConst.State
 * entry of the main document dictionary.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using Common.Interfaces.Enums;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Abstract
{
    /// <inheritdoc />
    internal abstract class DbTransactionManagerBase<TType> : IDbTransactionManager 
        where TType : DbTransactionManagerBase<TType>
    {
        protected IContainer WorkContainer;
        /// <summary>
        /// MkResult may be null; GetDocFlowState then finds no state value and returns Approved.
        /// </summary>
        protected IMkResultAdapter MkResult;
        protected readonly DirectionInfo DirectionInfo;
        protected readonly IDbTransInfoGeneratorFactory DbTransInfoGeneratorFactory;
        protected readonly Regulations.Interfaces.Handlers.DbTransactionAdapter.IDbTransactionAdapter DbTransactionAdapter;
        protected readonly Regulations.Interfaces.Handlers.DbDocFlowsAdapter.IDbDocFlowAdapter DbDocFlowAdapter;
        protected readonly IDbDocFlowAdapterDataGenerator DbDocFlowAdapterDataGenerator;
        protected readonly ILogger<TType> Logger;
        /// <summary>
        /// Snapshot taken once at construction; later changes to the container's document list are
        /// not reflected.
        /// </summary>
        protected readonly DocumentType[] DocumentTypes;

        protected DbTransactionManagerBase(
            IContainer workedContainer,
            IMkResultAdapter mkResult,
            DirectionInfo directionInfo,
            IDbTransInfoGeneratorFactory dbTransInfoGeneratorFactory, 
            IDbTransactionAdapterFactory dbTransactionAdapterFactory,
            IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory,
            IDbDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator,
            ILogger<TType> logger)
        {
            WorkContainer = workedContainer;
            MkResult = mkResult;
            DirectionInfo = directionInfo;
            DbTransInfoGeneratorFactory = dbTransInfoGeneratorFactory;
            // Adapters are resolved once per manager, binding it to the container's department at
            // construction time.
            DbTransactionAdapter = dbTransactionAdapterFactory.GetAdapter(WorkContainer.Department);
            DbDocFlowAdapter = dbDocFlowsAdapterFactory.GetProvider(WorkContainer.Department);
            DbDocFlowAdapterDataGenerator = dbDocFlowAdapterDataGenerator;
            Logger = logger;
            DocumentTypes = WorkContainer.Documents.Select(q => q.DocumentType).ToArray();
        }

        /// <inheritdoc />
        public virtual async Task PostProcessContainerAsync(TransInfo transInfo, long transactionId, string boxName)
        {
            // The three steps run strictly in sequence, so an exception in one skips the steps
            // after it.
            await UpdateProgressAsync(transInfo.TransCommonInfo.TransactionInfo.MainDocumentInfo.DocumentType, transactionId);
            await DbDocFlowAdapter.UpdateVisibleStateDescriptionAsync(
                WorkContainer,
                MkResult,
                transInfo.TransCommonInfo.TransactionInfo.MainDocumentInfo.DocumentType,
                boxName
                );
            await PostProcessTransactionAsync(transInfo, transactionId);
        }

        /// <inheritdoc />
        public async Task ConnectTransactions(long parentId, long answerId)
        {
            await DbTransactionAdapter.AppendTransByAnswerAsync(parentId, answerId);
        }

        /// <inheritdoc />
        public virtual async Task<TransInfo> PrepareTransInfoAsync(DateTime date)
        {
            var transactionType = WorkContainer.Package.TransactionType;
            var transInfoGenerator =
                DbTransInfoGeneratorFactory.GetTransInfoGenerator(transactionType.GetDepartmentType());

            // First transactions and incoming ones (IsOut false) get a full TransInfo from
            // container and result; an outgoing non-first transaction (IsFirstTransaction false,
            // IsOut true) is built as answer data without MkResult.
            if (transactionType.IsFirstTransaction || !transactionType.IsOut)
            {
                return await transInfoGenerator.GenerateTransInfoAsync(
                    WorkContainer, 
                    MkResult, 
                    date
                );
            }

            return await transInfoGenerator.CreateAnswerDataAsync(
                WorkContainer,
                date
            );
        }

        /// <inheritdoc />
        public async Task<long> AddTransInfoAsync(TransInfo transInfo, string messageId)
        {
            // The box name comes from DirectionInfo.OrgInfo, not from the caller.
            return await DbTransactionAdapter.AddNewTransInfoAsync(
                transInfo,
                MkResult,
                DirectionInfo.OrgInfo.BoxName,
                messageId
            );
        }

        /// <inheritdoc />
        public virtual async Task UpdateProgressAsync(DocumentType mainDocumentType, long transactionId)
        {
            // The state is computed before any adapter call, so the doc-flow progress and the
            // transaction state below use the same value.
            var docFlowState = await GetDocFlowState(mainDocumentType, transactionId);

            await DbDocFlowAdapter.UpdateProgressAsync(
                WorkContainer,
                MkResult,
                mainDocumentType,
                docFlowState.DocFlowState,
                DirectionInfo.OrgInfo.BoxName
            );
            // An existing transaction state takes precedence; with none, the doc-flow state is
            // copied, e.g. (null, Warning) calls UpdateTransState(id, Warning). When both are
            // null, the transaction state is not updated.
            switch (docFlowState.TransactionState,docFlowState.DocFlowState)
            {
                case(null,{})
                    :
                    await DbTransactionAdapter.UpdateTransState(
                        transactionId, 
                        docFlowState.DocFlowState!.Value
                    );
                    break;
                case({},_):
                    await DbTransactionAdapter.UpdateTransState(
                        transactionId, 
                        docFlowState.TransactionState!.Value
                    );
                    break;
            }
        }

        /// <summary>
        /// Default hook does nothing; overrides run last in PostProcessContainerAsync.
        /// </summary>
        protected virtual Task PostProcessTransactionAsync(
            TransInfo transInfo, 
            long transactionId)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Получить актуальное состояние документооборота
        /// </summary>
        /// <param name="mainDocumentType">Тип основного документа для дальнейшей проверки</param>
        /// <param name="transactionId">Id транзакции</param>
        protected virtual async Task<DocFlowStateEx> GetDocFlowState(DocumentType mainDocumentType, long transactionId)
        {
            // Document types flagged IsAlwaysError give Error regardless of the result dictionary.
            if (mainDocumentType.IsAlwaysError)
                return new(DocFlowState.Error);

            var result = MkResult?.MainDocumentDictionary
                .FirstOrDefaultTx(MkFlagsConst.State);

            // A missing or empty state value counts as Approved.
            if (string.IsNullOrEmpty(result))
                return new DocFlowStateEx(DocFlowState.Approved);

            // Comparisons ignore case: "NoError" gives Approved, "WARNING" gives Warning, "Error"
            // gives Error, and any other text, such as "unknown", falls through to Approved.
            if (result.Equals("noerror", StringComparison.InvariantCultureIgnoreCase))
                return new DocFlowStateEx(DocFlowState.Approved);

            if (result.Equals("warning", StringComparison.InvariantCultureIgnoreCase))
                return new DocFlowStateEx(DocFlowState.Warning);

            return new DocFlowStateEx(result.Equals("error", StringComparison.InvariantCultureIgnoreCase)
                ? DocFlowState.Error // неверное заполнение или при обработке возникли ошибки 
                : DocFlowState.Approved); // по умолчанию - обработка пройдена успешно 
        }
    }
}
