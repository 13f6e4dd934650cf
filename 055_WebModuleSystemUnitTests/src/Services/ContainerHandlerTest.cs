/*
 * Runs one stored container archive through the container handler facade resolved from the service
 * provider. Nothing is asserted, so the test passes as long as ProcessContainerAsync completes
 * without throwing.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler;
using EdoHandler.MessageHandler.Models;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using System;
using System.IO;
using System.Threading.Tasks;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services
{
    public class ContainerHandlerTest : BaseInitRegulation
    {
        [Test]
        public async Task ProcessContainerTest()
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var containerHandlerFacade = provider.GetService<IContainerHandlerFacade>();

                var containerName = "FSS_tax_tax.3101011870_0e219d741256489bab574f260576c00f_1_5.zip";
                // Path.Combine keeps the folder relative, so the archive is looked up against the
                // process working directory at run time.
                var containerPath = Path.Combine(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir1",
                    containerName);

                // SentDate is the current local time, while BoxName and ParentMid are fixed test
                // values.
                await containerHandlerFacade.ProcessContainerAsync(new ContainerHandlerParams()
                {
                    BoxName = "test_org_eln1",
                    SentDate = DateTime.Now,
                    ContainerName = containerName,
                    ContainerStreamPath = containerPath,
                    ParentMid = "mid"
                });
            });
        }
    }
}
