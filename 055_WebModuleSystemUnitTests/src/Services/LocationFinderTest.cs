/*
 * Checks that the location finder factory returns the expected finder class for two department
 * values.
 */
using System.Threading.Tasks;
using EdoHandler.Regulations.Handlers.LocationFinder;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using Microsoft.Extensions.DependencyInjection;
using WebModuleSystem.UnitTests.Base;
using NUnit.Framework;
using ZalneTro.Departments;

namespace WebModuleSystem.UnitTests.Services
{
    class LocationFinderTest : BaseInitRegulation
    {
        [Test]
        public async Task TestFinderAsync()
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var locationFinderFactory = provider.GetService<ILocationFinderFactory>();
                // The factory must return the finder type that matches each department. Only
                // Cyrovel and Rpn are checked here.
                Assert.IsTrue(locationFinderFactory.GetFinder(DepartmentType.Cyrovel) is StatLocationFinder);
                // The is operator also accepts subclasses of the named finder, and a null from
                // GetFinder makes the check false instead of throwing.
                Assert.IsTrue(locationFinderFactory.GetFinder(DepartmentType.Rpn) is RpnLocationFinder);
            });
        }
    }
}
