/*
 * Exercises the FSS path of the regulation layer against one sample container zip. It builds FSS
 * adapter data from the container, saves a doc flow through the department's doc-flow adapter,
 * then records a transaction and appends messages through the transaction adapter. Each step opens
 * its own scoped service provider and reloads the container from the same path, so the steps share
 * no resolved services. Data passes between steps only through the returned FssDocFlowAdapterData
 * and what the repositories persist, keyed by the package's DocFlowId.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.Regulations.Handlers.DbDocFlowsAdapter;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.DbDocFlowsAdapter;
using EdoHandler.Regulations.Interfaces.Handlers.DbTransactionAdapter;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using EdoHandler.Regulations.Models.DirectionsInfo;
using NUnit.Framework;
using OnlineMK.Models.Out.Dict;
using ZalneTro;
using ZalneTro.Abstractions.Container;
using ZalneTro.Departments;
using WebModuleSystem.UnitTests.Base;
using WebModuleSystem.UnitTests.Services;
using Common.Interfaces.Models.Common;
using Common.Interfaces.Models.DocFlowTrans;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.DependencyInjection;
using MessageInfo = Common.Interfaces.Models.Common.MessageInfo;
using Dict = OnlineMK.Models.Out.Dict.Dictionary;

namespace WebModuleSystem.UnitTests.Regulation
{
    /// <summary>
    /// Gets ScopedServiceProvider and the service registrations from BaseInitRegulation.
    /// </summary>
    public class FssDbTest : BaseInitRegulation
    {
        [Test]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir6\FSS_tax.3101011870_tax_26799266fd1b4122bfa8a9fcbfe657b3_6_1.zip")]
        public async Task Test(string pathToContainer)
        {
            // The doc flow for this DocFlowId is saved first, so the transaction step runs after
            // it is already in the database.
            await AppendFssDocFlowInDbTest(pathToContainer);
            await DbTransactionAdapterFssTest(pathToContainer);
        }

        public async Task AppendFssDocFlowInDbTest(string pathToContainer)
        {
            // Generation runs in its own scope, and its result is carried into this scope as the
            // SupportObject.
            var generateFssDocFlowData = await GenerateFssDocFlowAdapterDataTest(pathToContainer);
            var fssDocFlowAdapterData = generateFssDocFlowData;

            await ScopedServiceProvider(async provider =>
            {
                // The container is loaded again from the same file, so DocFlowId and DocFlowType
                // match those the generated data came from.
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);
                var factory = provider.GetService<IDbDocFlowsAdapterFactory>();
                // The factory picks the adapter by department; the assertions below check that Fss
                // maps to the FssDbDocFlowAdapter concrete type.
                var dbAdapter = factory.GetProvider(DepartmentType.Fss);

                Assert.IsNotNull(dbAdapter);
                Assert.True(dbAdapter is FssDbDocFlowAdapter);

                // Apart from the support object, the ids and the send date, every field is a
                // placeholder, and BoxName "test" is the value the read-back below filters on.
                await dbAdapter.SaveContentToDb(new DbDocFlowsAdapterData
                {
                    SupportObject = fssDocFlowAdapterData,
                    BoxName = "test",
                    Description = "test",
                    DocFlowId = container.Package.DocFlowId,
                    DocFlowType = container.Package.DocFlowType,
                    FileName = "test",
                    FormVersion = "test",
                    Knd = "test",
                    ReportingRange = "test",
                    ReportingYear = "test",
                    SendDate = DateTime.Now,
                    OrgInfo = new EdoHandler.Regulations.Models.Common.OrgInfo
                    {
                        Inn = "test",
                        Kpp = "test",
                        OrgName = "test"
                    }
                });

                // Reads back through the FSS doc-flow repository, where DocFlowId plus BoxName
                // "test" ties the found row to this save.
                var repoDocFlow = provider.GetService<IDocFlowsRepo<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow>>();
                Assert.NotNull(await repoDocFlow.GetFirstWhereAsync(r =>
                    r.DocFlowId == container.Package.DocFlowId &&
                    r.BoxName == "test"));
            });
        }

        public async Task<FssDocFlowAdapterData> GenerateFssDocFlowAdapterDataTest(string pathToContainer)
        {
            // Assigned inside the delegate because ScopedServiceProvider takes a callback, and
            // returned only after that scope has completed.
            FssDocFlowAdapterData result = null;
            await ScopedServiceProvider(async provider =>
            {
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);

                var generator = provider.GetService<IDbDocFlowAdapterDataGeneratorFactory>()
                    .GetGenerator(DepartmentType.Fss);

                // An empty dictionary list, so the generator gets no dictionary entries.
                var dict = new Dict { Dictionaries = new List<DictionaryPair>() };

                // The Rns given here is expected to come through unchanged into result.Rns.
                var req =
                    new DirectionInfo { ConcreteDirection = new FssDirectionInfo { Rns = "rns" } };

                result = generator.Generate(container, dict, req) as FssDocFlowAdapterData;

                // These two values are set by the test after generation, so they are saved with
                // the doc flow in AppendFssDocFlowInDbTest.
                result.SickLeaveNumber = "123";
                result.PersonSnils = "321";

                // For this container and request the test expects Kp to come out as an empty
                // string.
                Assert.AreEqual(result.Kp, string.Empty);
                Assert.AreEqual(result.Rns, "rns");
            });

            return result;
        }

        public async Task DbTransactionAdapterFssTest(string pathToContainer)
        {
            await ScopedServiceProvider(async provider =>
            {
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);

                // The MkResult is built from the container with both flags set to true and is
                // handed to AddNewTransInfoAsync below.
                var result = await provider.GetService<IMkResultBuilder>()
                    .BuildAsync(container, true, true);

                var factory = provider.GetService<IDbTransactionAdapterFactory>();

                var fssAdapter = factory.GetAdapter(DepartmentType.Fss);

                // Both the main document and the single sub-document take the type of the first
                // container document, so the container needs at least one document. The message
                // list holds one empty MessageInfo.
                await fssAdapter.AddNewTransInfoAsync(new TransInfo
                {
                    DbTransInfo = new DbTransInfo
                    {
                        TransactionType = container.Package.TransactionType,
                        DocFlowId = container.Package.DocFlowId
                    },
                    ListMessageInfo = new List<MessageInfo>{new MessageInfo()},
                    TransCommonInfo = new FssDocFlowTransInfo()
                    {
                        TransactionInfo = new TransactionInfo()
                        {
                            MainDocumentInfo = new DocumentInfo()
                            {
                                DocumentType = container.Documents[0].DocumentType,
                            },
                            SubDocumentInfos = new List<DocumentInfo>{ new DocumentInfo() { DocumentType = container.Documents[0].DocumentType } }
                        }
                    }
                },result, "test", "111");

                // The transaction repository is typed by the FSS doc-flow and trans-info entities,
                // and rows are matched by DocFlowCommonId equal to the package DocFlowId.
                var fssTransRepo = provider.GetService<ITransactionsRepo<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow, Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssTransInfo>>();

                Assert.NotNull(await fssTransRepo.GetFirstWhereAsync(r => r.DocFlowCommonId == container.Package.DocFlowId));
                var docInfo = (await fssTransRepo.GetFirstWhereAsync(r => r.DocFlowCommonId == container.Package.DocFlowId)).MessageInfo;
                // Appends two messages with the same text to the transaction found by DocFlowId
                // and TransactionType. No assertion follows, so this step passes as long as the
                // call completes.
                await fssAdapter.AppendTransMessage(container.Package.DocFlowId, container.Package.TransactionType,new List<MessageInfo>
                {
                    new MessageInfo
                    {
                        Message = "messageAfter"
                    },
                    new MessageInfo
                    {
                        Message = "messageAfter"
                    }
                });
            });
        }
    }
}
