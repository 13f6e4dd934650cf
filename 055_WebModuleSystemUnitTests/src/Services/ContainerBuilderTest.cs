/*
 * Runs the answer-building path end to end: a sample ProcessingNotice container is loaded through
 * ContainerCreator, turned into an MkResult adapter, and passed with that adapter's
 * MainDocumentDictionary to IContainerBuilder, which must return a container whose transaction
 * type is RequestResult. All services come from the scoped provider that ScopedServiceProvider
 * hands to the lambda.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using ZalneTro.Abstractions.Container;
using ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services
{
    internal class ContainerBuilderTest : BaseInitRegulation
    {
        [Test]

        public async Task TestCreateAnswerContainerAsyncTest()
        {
            await ScopedServiceProvider(async provider =>
            {
                var containerBuilder = provider.GetService<IContainerBuilder>();
                var mkResultBuilder = provider.GetService<IMkResultBuilder>();
                //Пример контейнера взят из прецедента FSS_17.1.1_Вариант2_2, т.к. он состоит из одного параметра
                var container = await ContainerCreator.GetContainerAsync(provider,
                    TransactionType.ProcessingNotice);
                var mkResultAdapter = await mkResultBuilder.BuildAsync(container, true, false);
                var containerAnswer = await containerBuilder.CreateAnswerContainerAsync(container, "", mkResultAdapter.MainDocumentDictionary);
                Assert.NotNull(containerAnswer);
                Assert.True(containerAnswer.Package.TransactionType ==
                            TransactionType.RequestResult);
                using var streamReader = new StreamReader(containerAnswer.Documents[0].Content);
                // Reading the first document to the end makes the test throw if the answer has no
                // documents or that content cannot be read; the text itself is not compared.
                streamReader.ReadToEnd();
                
            });
        }
    }
}
