/*
 * For each archive path given as a test case, loads the container through ContainerCreator. It
 * then asks the resolved IContainerConvertChecker to check conversion for the package's doc flow
 * type and id, and success means no exception.
 */
using EdoHandler.MessageHandler.Interface.Factories.InputHandler.ConvertChecker;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using System.Threading.Tasks;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services
{
    public class ConvertCheckerTest : BaseInitRegulation
    {
        [Test]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\RpnDocs\RPN_tax.7713637902771301001_rpn_a94e6b177d314576ae4d21dfbd10965a_4_1.zip")]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\StatDocs\subtype0\STAT_99-00_TEST.SELTATOR.12345678_d5ef424daf98ef65d4e0e9da4df84e88_4_5.zip")]
        public async Task CheckConvertTest(string pathToContainer)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var convertChecker = provider.GetService<IContainerConvertChecker>();

                // This overload takes a file path rather than a transaction type, and the package
                // it reads supplies both arguments of the check.
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);

                await convertChecker.CheckConvertAsync(container.Package.DocFlowType, container.Package.DocFlowId);
            });
        }
    }
}
