/*
 * Loads an informal statistics sample container and asks the letter description creator for a
 * description, passing the package's transaction type and the documents. The returned value is not
 * examined, so the test passes whenever the call completes without throwing.
 */
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using Microsoft.Extensions.DependencyInjection;
using WebModuleSystem.UnitTests.Base;
using NUnit.Framework;

namespace WebModuleSystem.UnitTests.Services
{
    class LetterDescriptionCreatorTest : BaseInitRegulation
    {
        [Test]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\StatDocs\subtype1\stat_unformal.STAT_JALMEVO.12345678_99-00_b09e4062ff9b57a5d675346db74ec8eb_1_1.zip")]
        public async Task GetLetterDescriptionTest(string pathToContainer)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var letterDescriptionCreator = provider.GetService<ILetterDescriptionCreator>();
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);
                await letterDescriptionCreator.GetLetterDescription(container.Package.TransactionType, container.Documents);
            });
        }
    }
}
