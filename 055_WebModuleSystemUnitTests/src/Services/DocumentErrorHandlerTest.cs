/*
 * Runs the department-specific error handler over sample containers for three transaction types:
 * two error notifications and one quittance download. The single NUnit test loops over the list
 * and awaits the overload for each type in turn. The overload builds a container, asks the factory
 * for the handler matching the container's department, and collects error information for its
 * documents.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentErrorHandlers;
using Microsoft.Extensions.DependencyInjection;
using WebModuleSystem.UnitTests.Base;
using NUnit.Framework;
using ZalneTro.Abstractions.Abstract;
using ConfirmationTransactionType = ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType;
using ErrorPackageTransactionType = ZalneTro.Departments.FSS.DocFlow.ErrorPackageHandling.TransactionType;
using PacketProcessingErrorTransactionType = ZalneTro.Departments.CYROVEL.DocFlow.PacketProcessingError.TransactionType;

namespace WebModuleSystem.UnitTests.Services
{
    class DocumentErrorHandlerTest : BaseInitRegulation
    {
        /// <summary>
        /// This list is static and shared by all instances; its order is the order in which the
        /// loop runs the checks.
        /// </summary>
        private static IList<TransactionType> _transactionTypes = new List<TransactionType>
        {
            ErrorPackageTransactionType.ErrorNotification,
            PacketProcessingErrorTransactionType.ErrorNotification,
            ConfirmationTransactionType.DownloadQuittance
        };

        [Test]
        public async Task TestUnPackAsync()
        {
            // An exception from one type propagates out of the loop, so the types after it are not
            // run.
            foreach (var transactionType in _transactionTypes)
            {
                await TestUnPackAsync(transactionType);
            }
        }

        /// <summary>
        /// This overload has no Test attribute, so NUnit reaches it only through the loop above.
        /// Each call goes through ScopedServiceProvider separately.
        /// </summary>
        public async Task TestUnPackAsync(TransactionType transactionType)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var container = await ContainerCreator.GetContainerAsync(provider, transactionType);

                var info = await provider
                    .GetService<IDocumentErrorHandlerFactory>()
                    .GetErrorHandler(container.Department)
                    .GetErrorsInfoByDocumentsAsync(container.Documents);

                // Only non-null is checked, so an empty result would still pass.
                Assert.NotNull(info);
            });
        }
    }
}
