/*
 * Builds its own application host once for the fixture, starts it, and takes IServiceProvider from
 * it; the same host is stopped after all tests. The test resolves IVisibleStateCreatorFactory
 * inside a fresh scope, asks it for the Fss creator, and checks the description and visible state
 * reported for a RequestELN document with an empty dictionary and default arguments.
 */
using System;
using System.Threading.Tasks;
using EdoHandler.Services.Interfaces;
using EdoHandler.Services.Models;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Extensions;
using ZalneTro.Departments;
using ZalneTro.Departments.FSS.DocFlow.RequestSickLeave;
using WebModuleSystem.Interfaces;
using WebModuleSystem.UnitTests.Base;
using IAppBuilder = WebModuleSystem.Interfaces.IAppBuilder;

namespace WebModuleSystem.UnitTests
{
    [TestFixture]
    public class VisibleStateFactoryTest : BaseInitSystem
    {
        private IServiceProvider _serviceProvider;
        private IAppProvider _appProvider;

        /// <summary>
        /// Init testing system
        /// </summary>
        [OneTimeSetUp]
        public async Task SetUp()
        {
            var builder = new AppBuilder();
            // The builder goes through Di.InitFake before Build receives the configuration from
            // Program.GetConfig; StartAsync completes before the service provider is read.
            _appProvider = WebModuleSystem.Cons.TestApp.ImplNativeService.Di.InitFake(builder).Build(WebModuleSystem.Cons.TestApp.Program.GetConfig());
            await _appProvider.StartAsync();
            _serviceProvider = _appProvider.GetService<IServiceProvider>();
        }

        [OneTimeTearDown]
        public async Task TearDown()
        {
            await _appProvider.StopAsync();
        }

        [Test]
        public async Task VisibleStateCreatorFactory_GetCreator_Success_RequestELN()
        {
            using var scope = _serviceProvider.CreateScope();
            var factory = scope.ServiceProvider.GetRequiredService<IVisibleStateCreatorFactory>();
            var creator = factory.GetCreator(DepartmentType.Fss);
            VisibleStateDescription description = await creator.GetVisibleStateDescription(new Dictionary(), DocumentType.RequestELN, null , 0, default);
            Assert.IsNotNull(creator);
            Assert.True("Запрошен ЭЛН" == description.Description);
            Assert.True(Common.Interfaces.Enums.DocFlowVisibleState.Succeeded ==  description.VisibleState);
        }

    }
}
