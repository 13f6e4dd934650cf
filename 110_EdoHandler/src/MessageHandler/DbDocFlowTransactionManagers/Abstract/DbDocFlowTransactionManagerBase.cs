/*
 * Adds writing of initial doc-flow records to the transaction manager base.
 * AddDocFlowFirstTransactions does nothing unless the package transaction type is marked as first;
 * otherwise it builds the data through the generator and saves it with the doc-flow adapter the
 * base chose for the container's department. The self-referencing TType lets the logger category
 * be the concrete manager class.
 */
using System;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.MessageHandler.Models;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Abstract
{
    /// <inheritdoc />
    internal abstract class DbDocFlowTransactionManagerBase<TType> : DbTransactionManagerBase<TType>,
        IDbDocFlowTransactionManager 
        where TType : DbDocFlowTransactionManagerBase<TType>
    {
        /// <summary>
        /// All dependencies go to the base unchanged; the base reads Department from the container,
        /// so a non-null container is required.
        /// </summary>
        protected DbDocFlowTransactionManagerBase(
            IContainer workedContainer,
            IMkResultAdapter mkResult,
            DirectionInfo directionInfo,
            IDbTransInfoGeneratorFactory dbTransInfoGeneratorFactory,
            IDbTransactionAdapterFactory dbTransactionAdapterFactory,
            IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory,
            IDbDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator,
            ILogger<TType> logger)
        : base(
            workedContainer, 
            mkResult, 
            directionInfo, 
            dbTransInfoGeneratorFactory, 
            dbTransactionAdapterFactory, 
            dbDocFlowsAdapterFactory, 
            dbDocFlowAdapterDataGenerator, 
            logger)
        { }

        /// <inheritdoc />
        public async Task AddDocFlowFirstTransactions(string boxName, DateTime sentDate)
        {
            // Later transactions in a flow return here without writing doc-flow records.
            if (!WorkContainer.Package.TransactionType.IsFirstTransaction)
                return;
            var data = await CreateDocFlowDataAsync(boxName, sentDate);
            await DbDocFlowAdapter.SaveContentToDb(data);
        }

        /// <summary>
        /// Virtual so subclasses can change the data; it bundles box name, container, direction and
        /// send date, and uses a newly constructed Dictionary when MkResult or its main document
        /// dictionary is null.
        /// </summary>
        protected virtual async Task<Regulations.Models.DbDocFlowsAdapter.DbDocFlowsAdapterData> CreateDocFlowDataAsync(string boxName, DateTime sentDate)
        {
            return await DbDocFlowAdapterDataGenerator.Generate(
                new ContainerParams 
                {
                    BoxName = boxName,
                    Container = WorkContainer,
                    DirectionInfo = DirectionInfo,
                    SendDate = sentDate
                }, 
                MkResult?.MainDocumentDictionary ?? new Dictionary());
        }
    }
}
