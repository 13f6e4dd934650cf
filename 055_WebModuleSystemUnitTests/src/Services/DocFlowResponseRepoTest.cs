/*
 * Reads the FSS doc flow with id 1 and inserts a new response record for it with state New, the
 * current time and a fresh GUID string.
 */
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using System;
using System.Threading.Tasks;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services
{
    class DocFlowResponseRepoTest : BaseInitRegulation
    {
        [Test]
        public async Task PrepareDocFlowDescriptionTestAsync()
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var repo = provider.GetService<IDocFlowsRepo<FssDocFlow>>();
                var fssResponseRepo = provider.GetService<IDocFlowResponseRepo<FssResponse>>();
                // If no doc flow is found and null comes back, reading DocFlowId below throws, so
                // a doc flow with id 1 must already be stored for the test to pass.
                var docFlow = await repo.GetFirstOrDefaultById(1);

                await fssResponseRepo.InsertAsync(new FssResponse()
                {
                    BoxName = "box",
                    State = DocFlowResponseState.New,
                    DocFlowId = docFlow.DocFlowId,
                    DocFlowType = 1,
                    ResponseDate = DateTime.Now,
                    UuidRecord = Guid.NewGuid().ToString()
                });
            });
        }
    }
}
