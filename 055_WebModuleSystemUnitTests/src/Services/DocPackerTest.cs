/*
 * Exercises the FSS message processor in both directions against sample containers loaded from
 * relative paths. One test unpacks the first document of each archive and reads the result as
 * text. The other packs a document into a message using a one-entry key/value dictionary. Both
 * tests get the processor from the provider that the base class's ScopedServiceProvider passes in.
 * Neither test asserts anything, so each passes whenever no exception is thrown.
 */
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using Microsoft.Extensions.DependencyInjection;
using WebModuleSystem.UnitTests.Base;
using NUnit.Framework;
using ZalneTro.Abstractions.Container.PackageDescription;
using System.IO;

namespace WebModuleSystem.UnitTests.Services
{
    class DocPackerTest : BaseInitRegulation
    {

        /// <summary>
        /// Each TestCase path is relative, so it resolves against the working directory of the test
        /// run.
        /// </summary>
        [Test]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\FSS_tax.3101011870_tax_628d35360a264de180e71bc89ff59a54_6_1.zip")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\FSS_tax_tax.3101011870_10f2bdda5ae741c2ac5a03bdf608bdd7_6_4.zip")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir7\FSS_tax_tax.7735040844_bfa47f1b7cfb4a3e9123f8caad67d6d1_7_1.zip")]
        public async Task TestUnPackAsync(string pathToContainer)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                // GetService returns null when the interface is not registered, and the calls
                // below would then throw NullReferenceException.
                var docPacker = provider.GetService<IFssMessageProcessor>();

                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);

                // The cast throws InvalidCastException if the first document does not implement
                // IDocumentWithContent. Only Documents[0] is processed, so any further documents
                // in the archive are not touched.
                var result = await docPacker.UnpackFromMessage((IDocumentWithContent)(container.Documents[0]));

                // Rewinding is needed because StreamReader reads from the current position; a
                // stream left at its end would yield an empty string.
                result.MessageContent.Position = 0;
                using (StreamReader sr = new StreamReader(result.MessageContent))
                {
                    var c = sr.ReadToEnd();
                }
            });
        }

        [Test]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\FSS_tax.3101011870_tax_628d35360a264de180e71bc89ff59a54_6_1.zip")]
        public async Task TestPackAsync(string pathToContainer)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var docPacker = provider.GetService<IFssMessageProcessor>();

                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);

                // The dictionary carries one pair, key "fc_rns" mapped to "rns". PackToMessage is
                // synchronous and returns the message stream directly.
                var message = docPacker.PackToMessage(
                    container.Documents[0],
                    new OnlineMK.Models.Out.Dict.Dictionary
                    {
                        Dictionaries = new()
                        {
                            new()
                            {
                                Key = "fc_rns", Value = "rns"
                            }
                        }
                    });

                // No rewind is done first, so reading starts wherever PackToMessage left the
                // stream's position.
                using (StreamReader sr = new StreamReader(message))
                {
                    var c = sr.ReadToEnd();
                }
            });
        }
    }
}
