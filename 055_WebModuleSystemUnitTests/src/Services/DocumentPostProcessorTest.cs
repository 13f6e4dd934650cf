/*
 * Runs the FSS document post-processor over a sample container, passing an OnlineMkResultDto
 * wrapped in MkResultAdapter. The DTO carries one dictionary named mainDictionary that holds a
 * single key/value pair. After post-processing, each document's content is read as code page 1251
 * text with no assertion.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor.PostProcessors;
using EdoHandler.Regulations.Handlers.MkResult;
using Microsoft.Extensions.DependencyInjection;
using WebModuleSystem.UnitTests.Base;
using NUnit.Framework;
using OnlineMK.Models.Out;
using OnlineMK.Models.Out.Dict;
using System.Collections.Generic;
using System.IO;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Departments;
using System.Threading.Tasks;
using System.Text;

namespace WebModuleSystem.UnitTests.Services
{
    class DocumentPostProcessorTest : BaseInitRegulation
    {
        [Test]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\FSS_tax.3101011870_tax_628d35360a264de180e71bc89ff59a54_6_1.zip")]
        public async Task PostProcessTestAsync(string pathToContainer)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);
                // The factory selects the processor by department, and DepartmentType.Fss is fixed
                // here rather than taken from the container.
                var postProcessor = provider.GetService<IDocumentPostProcessorFactory>()
                    .GetProcessor(DepartmentType.Fss);
                // One named dictionary with one pair, fc_rns to rns, the same pair DocPackerTest
                // passes to PackToMessage.
                var onlineMkResultDto = new OnlineMkResultDto()
                {
                    Dictionaries = new List<Dictionary>() {
                        new Dictionary()
                        {
                            Name = "mainDictionary",
                            Dictionaries = new List<DictionaryPair>(){
                                new DictionaryPair()
                                {
                                    Key = "fc_rns", Value = "rns"
                                }
                            }
                        }
                    }
                };

                // The loop below reads Content from the same container's documents once this call
                // returns.
                await postProcessor.PostProcessAsync(container, new MkResultAdapter(onlineMkResultDto));

                foreach (var document in container.Documents)
                {
                    // The reader starts at each stream's current position, since no rewind is
                    // done.
                    using (StreamReader sr = new StreamReader(document.Content, Encoding.GetEncoding(1251)))
                    {
                        var content = sr.ReadToEnd();
                    }
                }
            });
        }
    }
}
