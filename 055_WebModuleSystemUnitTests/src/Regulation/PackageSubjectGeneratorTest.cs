/*
 * Runs the FSS package subject generator on one sample container to fill subjects for a
 * first-transaction package, using direction info with Rns "rns". No assertion follows the call,
 * so the test passes when resolving, loading and filling all finish without an exception.
 */
using EdoHandler.Regulations.Interfaces.Handlers.PackageSubject;
using EdoHandler.Regulations.Models.DirectionsInfo;
using NUnit.Framework;
using System;
using System.Threading.Tasks;
using ZalneTro.Departments;
using ZalneTro;
using WebModuleSystem.UnitTests.Base;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.DependencyInjection;
using WebModuleSystem.UnitTests.Services;

namespace WebModuleSystem.UnitTests.Regulation
{
    class PackageSubjectGeneratorTest : BaseInitRegulation
    {
         [Test]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\FSS_tax.3101011870_tax_628d35360a264de180e71bc89ff59a54_6_1.zip")]
        public async Task CheckFillSubjects(string pathToContainer)
        { 
            await ScopedServiceProvider(async provider =>
            {
                var factory = provider.GetService<IPackageSubjectGeneratorFactory>();
                // The factory picks the generator by department.
                var generator = factory.GetGenerator(DepartmentType.Fss);
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);
                generator.FillSubjectsForFirstTransPackage(container.Package,
                    new DirectionInfo {ConcreteDirection = new FssDirectionInfo {Rns = "rns"}});
            });
        }
    }
}
