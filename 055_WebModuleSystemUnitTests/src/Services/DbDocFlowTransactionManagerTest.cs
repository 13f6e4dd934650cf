/*
 * Drives the doc-flow transaction manager for FSS containers through post-processing a container's
 * transaction info and adding the first transactions of a doc flow. Both tests load a container
 * from a path and get the manager from a shared helper. The helper builds an MK result, appends
 * two response-related pairs to it, and hands container, result and a fixed direction info to the
 * manager factory.
 */
using Common.Interfaces.Models.DocFlowTrans;
using EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using OnlineMK.Models.Out.Dict;
using System;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services
{
    internal class DbDocFlowTransactionManagerTest : BaseInitRegulation
    {
        [Test]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\" +
                "FSS_tax_tax.3101011870_10f2bdda5ae741c2ac5a03bdf608bdd7_6_4.zip")]
        public async Task PostProcessTest(string pathToContainer)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);

                var dbDocFlowTransactionManager = await GetDbDocFlowTransactionManagerAsync(container, provider);

                // The transaction info is assembled by hand: the date is now, the transaction type
                // comes from the package and the main document type from the first document. A
                // container with no documents makes the Documents[0] indexer throw.
                var transInfo = new TransInfo()
                {
                    DbTransInfo = new DbTransInfo()
                    {
                        Date = DateTime.Now,
                        TransactionType = container.Package.TransactionType
                    },
                    TransCommonInfo = new FssDocFlowTransInfo()
                    {
                        TransactionInfo = new TransactionInfo()
                        {
                            MainDocumentInfo = new DocumentInfo()
                            {
                                DocumentType = container.Documents[0].DocumentType
                            }
                        }
                    }
                };

                // The numeric and box-name arguments are fixed test values.
                await dbDocFlowTransactionManager.PostProcessContainerAsync(transInfo, 123, "boxName");
            });
        }

        [Test]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir7\" +
                "(ТС 100) FSS_tax_tax.3101011870_c76343a51eb74b33906d115d1bb352bf_7_1.zip")]
        public async Task TestAddDocFlowFirstTransactions(string pathToContainer)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);

                var dbDocFlowTransactionManager = await GetDbDocFlowTransactionManagerAsync(container, provider);


                // Only a box name and the current time are passed, because the container and MK
                // result reach the manager through the factory call in the helper.
                await dbDocFlowTransactionManager.AddDocFlowFirstTransactions("boxName", DateTime.Now);
            });
        }

        /// <summary>
        /// Builds the MK result with its last flag false, whereas the adapter-data and trans-info
        /// tests pass true for both flags.
        /// </summary>
        async Task<IDbDocFlowTransactionManager> GetDbDocFlowTransactionManagerAsync(IContainer container, IServiceProvider provider)
        {
            var dbDocFlowTransactionsManagerFactory = provider.GetService<IDbDocFlowTransactionManagerFactory>();

            var mkResultBuilder = provider.GetService<EdoHandler.Regulations.Interfaces.Handlers.MkResult.IMkResultBuilder>();

            var mkResult = await mkResultBuilder.BuildAsync(container, true, false);

            // The pairs are appended to the built result before the factory call, so the
            // dictionary handed to CreateTransactionManager already holds fc_responseOn and
            // fc_fss_response_type beside whatever the builder produced. Dictionaries is a list,
            // so Add appends even if a pair with the same key already exists.
            mkResult.MainDocumentDictionary.Dictionaries.Add(new DictionaryPair()
            {
                Key = "fc_responseOn",
                Value = "123456"
            });

            mkResult.MainDocumentDictionary.Dictionaries.Add(new DictionaryPair()
            {
                Key = "fc_fss_response_type",
                Value = "refuse"
            });

            // The direction info carries only an organisation box name and the FSS Rns, and its
            // other fields are left unset by the initializer.
            return dbDocFlowTransactionsManagerFactory.CreateTransactionManager(container, mkResult, new DirectionInfo()
            {
                OrgInfo = new CommonOrgInfo()
                {
                    BoxName = "boxname"
                },
                ConcreteDirection = new FssDirectionInfo()
                {
                    Rns = "rns"
                }
            });
        }
    }
}
