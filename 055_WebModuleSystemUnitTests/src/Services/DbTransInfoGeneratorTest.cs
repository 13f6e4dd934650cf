/*
 * For each FSS archive, builds the MK result and picks the trans-info generator and transaction
 * adapter for the container's department. It produces a TransInfo, checks that it is non-null and
 * FSS-specific, and finally stores it through the adapter.
 */
using Common.Interfaces.Models.DocFlowTrans;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using System;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Container;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services
{
    class DbTransInfoGeneratorTest : BaseInitRegulation
    {
        [Test]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\" +
            "FSS_tax.3101011870_tax_26799266fd1b4122bfa8a9fcbfe657b3_6_1.zip")]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\" +
            "FSS_tax.3101011870_tax_628d35360a264de180e71bc89ff59a54_6_1.zip")]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir8\" +
            "FSS_tax.7821040511_tax_6fa317b86f6c4109bae1b62868263c18_8_2.zip")]

        public async Task GenerateTransInfo(string pathToContainer)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);

                var mkResultBuilder = provider.GetService<IMkResultBuilder>();

                var mkResultAdapter = await mkResultBuilder.BuildAsync(container, true, true);

                var dbTransInfoGeneratorFactory = provider.GetService<IDbTransInfoGeneratorFactory>();

                IDbTransInfoGenerator dbTransInfoGenerator = dbTransInfoGeneratorFactory.GetTransInfoGenerator(container.Department);

                var dbDocFlowTransactionAdapterFactory = provider.GetService<IDbTransactionAdapterFactory>();

                var fssAdapter = dbDocFlowTransactionAdapterFactory.GetAdapter(container.Department);

                TransInfo transInfo;
                // First transactions and incoming ones, where IsOut is false, are generated from
                // the container and the MK result. Any other transaction is outgoing and not
                // first, so it takes the CreateAnswerDataAsync branch and is built from the
                // container alone.
                if (container.Package.TransactionType.IsFirstTransaction || !container.Package.TransactionType.IsOut)
                {
                    transInfo = await dbTransInfoGenerator.GenerateTransInfoAsync(container, mkResultAdapter, DateTime.Now);
                }
                else
                {
                    transInfo = await dbTransInfoGenerator.CreateAnswerDataAsync(container, DateTime.Now);
                }

                Assert.NotNull(transInfo);

                // The type check fails the test if a generator returns common info of any other
                // type than FssDocFlowTransInfo.
                var isFssTransInfo = transInfo.TransCommonInfo is FssDocFlowTransInfo;

                Assert.True(isFssTransInfo);

                // Storing happens only after both assertions pass, and "test" and "123" are fixed
                // arguments. The adapter is chosen by the container's department, so it matches
                // the FSS cases listed above.
                await fssAdapter.AddNewTransInfoAsync(transInfo, mkResultAdapter, "test", "123");
            });
        }
    }
}
