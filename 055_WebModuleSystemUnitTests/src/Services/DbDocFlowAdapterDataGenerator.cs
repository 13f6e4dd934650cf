/*
 * Feeds several FSS archives into the doc-flow adapter data generator. Each container is loaded
 * from its path and turned into an MK result by IMkResultBuilder. The container, that result's
 * main document dictionary and a hand-made direction info are then passed to the FSS generator. No
 * value is asserted, so a case passes when every step completes without throwing.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using System.Threading.Tasks;
using WebModuleSystem.UnitTests.Base;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using ZalneTro.Abstractions.Abstract;
using OnlineMK.Models.Out.Dict;
using EdoHandler.Regulations.Models.DirectionsInfo;

namespace WebModuleSystem.UnitTests.Services
{
    class DbDocFlowAdapterDataGenerator : BaseInitRegulation
    {
        [Test]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\" +
            "(ТС 86) FSS_tax.3101011870_tax_c4dd494a082d49449084acae7dde706a_6_1.zip")]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\" +
            "(ТС 104) FSS_tax.3101011870_tax_4a8f54bf2c824cf79ae4dae712daa5f2_6_1.zip")]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\" +
            "(ТС 109) FSS_tax.3101011870_tax_00d797c7c3a040669c98421c2fd77fbc_6_1.zip")]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir7\" +
            "(ТС 88) FSS_tax_tax.3101011870_1e28e436040d415a9571a700a540fe64_7_1.zip")]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir7\" +
            "(ТС 100) FSS_tax_tax.3101011870_c76343a51eb74b33906d115d1bb352bf_7_1.zip")]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir7\" +
            "(ТС 100) FSS_tax_tax.3101011870_c76343a51eb74b33906d115d1bb352bf_7_1.zip")]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\" +
            "FSS_tax.3101011870_tax_628d35360a264de180e71bc89ff59a54_6_1.zip")]
        public async Task GeneratorTest(string pathToContainer)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);

                var mkResultBuilder = provider.GetService<IMkResultBuilder>();

                // Both boolean flags are passed as true, and the result's MainDocumentDictionary
                // is what the generator receives below.
                var mkResult = await mkResultBuilder.BuildAsync(container, true, true);

                var dbDocFlowAdapterDataGeneratorFactory = provider.GetService<IDbDocFlowAdapterDataGeneratorFactory>();

                // The FSS generator is taken regardless of the container's own department, so
                // every case listed here has to be an FSS archive.
                IDbDepDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator = dbDocFlowAdapterDataGeneratorFactory.GetGenerator(ZalneTro.Departments.DepartmentType.Fss);

                // Only the FSS-specific part with Rns is filled, and OrgInfo and the other
                // direction fields are left unset by this initializer.
                var directionInfo = new DirectionInfo()
                {
                    ConcreteDirection = new FssDirectionInfo()
                    {
                        Rns = "rns"
                    }
                };

                // The generator's return value is discarded.
                dbDocFlowAdapterDataGenerator.Generate(container, mkResult.MainDocumentDictionary, directionInfo);
            });
        }
    }
}
