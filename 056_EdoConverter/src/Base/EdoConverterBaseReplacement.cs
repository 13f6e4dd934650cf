/*
 * Declares an abstract converter base that adds no behaviour of its own. Its constructor forwards
 * all ten dependencies, in the same order, to EdoConverterBase, including the service that
 * replaces transaction document content. Concrete converters pick a doc-flow type TDocFlow, which
 * must derive from DocFlowBase. They also pick a converted entity TEntity, which must be a class
 * implementing IConvertedDocFlow. All conversion and replacement logic comes from
 * EdoConverterBase.
 */
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using EdoConverter.Interfaces;
using EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers;
using EdoHandler.MessageHandler.Preparer;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Container;

namespace EdoConverter.Base
{
    /// <summary>
    ///     Абстрактный класс для работы с конвертером XML,
    ///     который также подменяет контент в транкзакционном сегменте
    /// </summary>
    public abstract class EdoConverterBaseReplacement<TDocFlow, TEntity> : EdoConverterBase<TDocFlow, TEntity>
        where TEntity : class, IConvertedDocFlow
        where TDocFlow : DocFlowBase
    {
        /// <summary>
        /// The logger is typed to EdoConverterBase&lt;TDocFlow, TEntity&gt;, not to this class, so
        /// its log category is the base converter's.
        /// </summary>
        protected EdoConverterBaseReplacement(ILogger<EdoConverterBase<TDocFlow, TEntity>> logger,
            IConverterDataService dataService,
            IContainerLoader loader,
            IMkResultBuilder mkResultBuilder,
            IDbTransactionAdapterFactory transactionAdapterFactory,
            IDbDocFlowsAdapterFactory docFlowsAdapterFactory,
            IDocFlowsRepo<TDocFlow> docFlowRepo,
            IDirectionInfoGeneratorFactory directionInfoGeneratorFactory,
            IDbDocFlowTransactionManagerFactory dbDocFlowTransactionsManagerFactory,
            ITransactionDocumentsContentReplaceService transactionDocumentsContentReplaceService)
            : base(logger, dataService, loader, mkResultBuilder, transactionAdapterFactory, docFlowsAdapterFactory,
                docFlowRepo, directionInfoGeneratorFactory, dbDocFlowTransactionsManagerFactory,
                transactionDocumentsContentReplaceService)
        {
        }
    }
}
