/*
 * Loads one STAT archive and builds a main document dictionary holding a single form-name pair. It
 * then asks the description creator for the container's department to create a description from
 * the transaction type, that dictionary and the container's documents.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using OnlineMK.Models.Out.Dict;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Extensions.Regulations;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services
{
    class DbDescCreatorTest : BaseInitRegulation
    {
        [Test]
        [TestCase(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\StatDocs\subtype1\stat_unformal.STAT_JALMEVO.12345678_99-00_b09e4062ff9b57a5d675346db74ec8eb_1_1.zip")]
        public async Task PrepareDocFlowDescriptionTestAsync(string pathToContainer)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var dbDescCreatorFactory = provider.GetService<IDescriptionCreatorFactory>();

                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);

                // Only one pair is supplied, so the creator sees a dictionary with just
                // fc_form_name set to "rns".
                var mainDocDictionary = new Dictionary()
                {
                    Dictionaries = new List<DictionaryPair>() {
                        new DictionaryPair()
                        {
                            Key = "fc_form_name",
                            Value = "rns"
                        } 
                    }
                };

                // The department comes from the package's transaction type through
                // GetDepartmentType, so the test picks whichever creator matches the loaded
                // archive.
                await dbDescCreatorFactory.GetDescriptionCreator(container.Package.TransactionType.GetDepartmentType())
                    .CreateDescription(container.Package.TransactionType, mainDocDictionary, container.Documents);
            });
        }
    }
}
