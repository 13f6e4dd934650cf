/*
 * Verifies that the content manager adapter returns a document stream positioned at its start,
 * using four sample containers from two catalogues. The adapter is called with the package's
 * transaction type and the first document. The returned stream is then read to the end as text.
 */
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using Microsoft.Extensions.DependencyInjection;
using WebModuleSystem.UnitTests.Base;
using NUnit.Framework;
using System.IO;

namespace WebModuleSystem.UnitTests.Services
{
    class DocumentContentManagerAdapterTest : BaseInitRegulation
    {
        [Test]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir1\FSS_tax.3101011870_tax_fd804edcbbbc19f6860b5af45138a6c2_1_1.zip")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir1\FSS_tax_tax.3101011870_0e219d741256489bab574f260576c00f_1_5.zip")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\FSS_tax_tax.3101011870_10f2bdda5ae741c2ac5a03bdf608bdd7_6_4.zip")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\FSS_tax_tax.3101011870_af29947188c84604aec31d8986befdf0_6_3.zip")]
        public async Task GetDocumentsTest(string pathToContainer)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);
                var docProcessor = provider.GetService<IDocumentContentManagerAdapter>();

                // Only Documents[0] is fetched. The result pairs the stream with a name, which is
                // not inspected here.
                var contentWithName = await docProcessor.GetStreamWithNameAsync(container.Package.TransactionType, container.Documents[0]);

                // Position 0 is the behaviour under test: a caller can read the stream straight
                // away without rewinding it.
                Assert.Zero(contentWithName.Stream.Position);

                // Disposing the StreamReader at the end of this block also disposes the underlying
                // stream by default.
                using (StreamReader sr = new StreamReader(contentWithName.Stream))
                {
                    var content = sr.ReadToEnd();
                    contentWithName.Stream.Dispose();
                }
            });
        }
    }
}
