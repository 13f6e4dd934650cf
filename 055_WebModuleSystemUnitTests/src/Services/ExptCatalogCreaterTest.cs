/*
 * Resolves the export folder service and calls Create with a fixed organisation name. There is no
 * assertion, so the test passes unless Create throws.
 */
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ExportFolder;
using Microsoft.Extensions.DependencyInjection;
using WebModuleSystem.UnitTests.Base;
using NUnit.Framework;

namespace WebModuleSystem.UnitTests.Services
{
    class ExptCatalogCreaterTest : BaseInitRegulation
    {
        [Test]
        public async Task CreateTest()
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var catalogCreater = provider.GetService<IExportFolder>();
                catalogCreater.Create("test_org_eln1");
            });
        }
    }
}
