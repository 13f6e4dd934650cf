/*
 * Checks that the content dispose manager clears document content only for the transaction types
 * it handles. For each listed type a fresh container is built, and DisposeContentAsync is called
 * with the package's transaction type and its documents. Every document's Content is then asserted
 * to be either still set or null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Managers;
using Microsoft.Extensions.DependencyInjection;
using WebModuleSystem.UnitTests.Base;
using NUnit.Framework;
using ZalneTro.Abstractions.Abstract;
using ConfirmationTransactionType = ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType;
using ReportTransactionType = ZalneTro.Departments.FSS.DocFlow.Report.TransactionType;

namespace WebModuleSystem.UnitTests.Services
{
    class DocumentContentDisposeManagerTest : BaseInitRegulation
    {
        /// <summary>
        /// Types whose documents must have Content set to null after disposal. Because this is a
        /// HashSet, a repeated entry would count only once.
        /// </summary>
        private readonly ISet<TransactionType> _supportedTransactions = new HashSet<TransactionType>() {
            ConfirmationTransactionType.OperatorConfirmation,
            ConfirmationTransactionType.RequestPOVED,
            ReportTransactionType.Report,
        };
        /// <summary>
        /// Types that DisposeContentAsync must leave alone, so their documents keep non-null
        /// Content.
        /// </summary>
        private readonly ISet<TransactionType> _notSupportedTransactions = new HashSet<TransactionType>() {
            ConfirmationTransactionType.DownloadQuittanceConfirmation,
            ConfirmationTransactionType.RequestResult,
        };

        [Test]
        public async Task DisposeContentAsyncTest()
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var disposeManager = provider.GetService<IDocumentContentDisposeManager>();

                // The unsupported types run first, and each iteration creates its own container
                // from the transaction type.
                foreach (var transactionType in _notSupportedTransactions)
                {
                    var container = await ContainerCreator.GetContainerAsync(provider, transactionType);
                    // The transaction type comes from the loaded package rather than the loop
                    // variable, so the manager sees whatever the container creator produced.
                    await disposeManager.DisposeContentAsync(container.Package.TransactionType, container.Documents);

                    foreach (var document in container.Documents)
                    {
                        Assert.NotNull(document.Content);
                    }
                }

                foreach (var transactionType in _supportedTransactions)
                {
                    var container = await ContainerCreator.GetContainerAsync(provider, transactionType);
                    await disposeManager.DisposeContentAsync(container.Package.TransactionType, container.Documents);

                    foreach (var document in container.Documents)
                    {
                        // A container with no documents passes this loop without any assertion
                        // running.
                        Assert.Null(document.Content);
                    }
                }
            });
        }
    }
}
