/*
 * Starts the application once per fixture with the fake service registrations and the test app's
 * configuration. It resolves the converter factory from a fresh scope and runs the Cyrovel
 * converter on one input string. The application is stopped after all tests in the fixture finish.
 */
using EdoConverter.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using System;
using System.Threading.Tasks;
using ZalneTro.Departments;
using WebModuleSystem.Interfaces;

namespace WebModuleSystem.UnitTests.Converter
{
    public class CyrovelConverterTest : Base.BaseInitSystem
    {
        private IServiceProvider _serviceProvider;
        private IAppProvider _appProvider;
        
        [OneTimeSetUp]
        public async Task SetUp()
        {
            var builder = new AppBuilder();

            // InitFake registers services on the builder; Build then applies the configuration
            // returned by Program.GetConfig.
            _appProvider = Cons.TestApp.ImplNativeService.Di.InitFake(builder).Build(Cons.TestApp.Program.GetConfig());
            await _appProvider.StartAsync();

            // Kept so each test can create its own scope; the root provider is not used to resolve
            // converters directly.
            _serviceProvider = _appProvider.GetService<IServiceProvider>();
        }
        
        [OneTimeTearDown]
        public async Task TearDown()
        {
            await _appProvider.StopAsync();
        }

        [Test]
        public async Task CyrovelCheckConverter()
        {
            using var scope = _serviceProvider.CreateScope();

            // Passes only when ConvertAsync returns true for the given argument.
            Assert.True(await scope.ServiceProvider.GetRequiredService<IConverterFactory>()
                .GetConverter(DepartmentType.Cyrovel).ConvertAsync("d8194b7d5784cf79ecbfb031cf5f5443"));
        }
    }
}
