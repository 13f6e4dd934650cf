/*
 * Stores FSS and RPN doc flows with their transactions through the repos, then reads them back
 * through repos resolved in a new service scope. That way the checks see what the store returns
 * and not the objects the inserts handed back. The error test checks that
 * Transactions.GetMainDocument throws WebModuleSystemException for a transaction whose
 * TransCommonInfo has no main document description, and for an id with no transaction at all. Each
 * test gets its own TestDatabases, disposed in TearDown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Common.Interfaces.Exceptions;
using Db.Common.Helpers;
using Db.Common.Repo.MainDb.Fss;
using Db.Common.Repo.MainDb.Rpn;
using Db.Firebird.Contexts;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;

namespace WebModule.Tests
{
    public class DocFlowTransactionsStoreTests
    {
        private TestDatabases _db;

        /// <summary>
        /// Each repo interface is bound as scoped to its MainDbContext implementation, so a new
        /// scope resolves new repo instances.
        /// </summary>
        [SetUp]
        public void SetUp() => _db = new TestDatabases(s => s
            .AddScoped<ITransactionsRepo<FssDocFlow, FssTransInfo>, FssTransactionsRepo<MainDbContext>>()
            .AddScoped<ITransactionsRepo<RpnDocFlow, RpnTransInfo>, RpnTransactionsRepo<MainDbContext>>()
            .AddScoped<IDocFlowsRepo<FssDocFlow>, FssDocFlowsRepo<MainDbContext>>()
            .AddScoped<IDocFlowsRepo<RpnDocFlow>, RpnDocFlowsRepo<MainDbContext>>());

        [TearDown]
        public void TearDown() => _db.Dispose();

        [Test]
        public async Task FssDocFlowAndItsTransactionsAreReadBackWithTheMainDocument()
        {
            var docFlow = await _db.Get<IDocFlowsRepo<FssDocFlow>>().InsertAsync(new FssDocFlow
            {
                DocFlowId = "FSS-1", BoxName = "box1", IsRead = true, SendDate = new DateTime(2024, 3, 1, 10, 30, 0),
                Rns = "7701000001", PersonSnils = "11122233344", SickLeaveNumber = "900000000001"
            });
            var transactions = _db.Get<ITransactionsRepo<FssDocFlow, FssTransInfo>>();
            // The JSON nests the main document under TransactionInfo.MainDocumentInfo;
            // GetMainDocument later has to return its FileName, report.xml. SignInfos is an empty
            // list, so the description carries no signature results.
            var first = await transactions.InsertAsync(new FssTransInfo
            {
                DocFlowId = docFlow.Id, TransCode = 1, MessageId = "msg-1", State = DocFlowState.Processing,
                TransCommonInfo = "{\"TransactionInfo\":{\"MainDocumentInfo\":{\"IdIntoContainer\":\"doc1\",\"FileName\":\"report.xml\",\"SignInfos\":[]}}}"
            });
            // This second transaction is hidden, which lets the test check that IsVisible false
            // survives the round trip and that Include loads both transactions.
            await transactions.InsertAsync(new FssTransInfo { DocFlowId = docFlow.Id, TransCode = 2, MessageId = "msg-2", IsVisible = false });

            // Reading in a new scope means the values compared below come back from the store
            // rather than from the instances used for inserting.
            using var scope = _db.Provider.CreateScope();
            var readRepo = scope.ServiceProvider.GetRequiredService<IDocFlowsRepo<FssDocFlow>>();
            var read = await readRepo.GetFirstOrDefaultById(docFlow.Id);
            var readTransactions = scope.ServiceProvider.GetRequiredService<ITransactionsRepo<FssDocFlow, FssTransInfo>>();
            var stored = await readTransactions.FindAllByWhereAsync(q => q.DocFlowId == docFlow.Id);
            // Include loads the TransInfos navigation, so the expected count of 2 is one per
            // inserted transaction.
            var withTransactions = await readRepo.DbSet.Include(q => q.TransInfos).SingleAsync(q => q.Id == docFlow.Id);

            Assert.AreEqual("FSS-1", read.DocFlowId);
            Assert.AreEqual(new DateTime(2024, 3, 1, 10, 30, 0), read.SendDate);
            // The insert never sets Folder, so this checks the value the stored doc flow carries
            // on its own: 10.
            Assert.AreEqual(10, read.Folder);
            Assert.IsTrue(read.IsRead);
            // Ordering by TransCode gives a fixed order to compare, whatever order
            // FindAllByWhereAsync returns.
            Assert.AreEqual(new[] { 1, 2 }, stored.OrderBy(q => q.TransCode).Select(q => q.TransCode).ToArray());
            Assert.AreEqual(DocFlowState.Processing, stored.Single(q => q.TransCode == 1).State);
            Assert.IsFalse(stored.Single(q => q.TransCode == 2).IsVisible);
            Assert.AreEqual(2, withTransactions.TransInfos.Count);
            // Looks up the first transaction by its id and reads back the file name from its
            // TransCommonInfo JSON.
            Assert.AreEqual("report.xml", (await Transactions.GetMainDocument(readTransactions, first.Id)).FileName);
        }

        [Test]
        public async Task RpnDocFlowAndItsTransactionsAreReadBack()
        {
            var docFlow = await _db.Get<IDocFlowsRepo<RpnDocFlow>>().InsertAsync(new RpnDocFlow
            {
                DocFlowId = "RPN-1", BoxName = "box1", Knd = "1180001", SendDate = new DateTime(2024, 5, 6)
            });
            await _db.Get<ITransactionsRepo<RpnDocFlow, RpnTransInfo>>().InsertAsync(new RpnTransInfo { DocFlowId = docFlow.Id, TransCode = 1, MessageId = "r-1" });

            using var scope = _db.Provider.CreateScope();
            var read = await scope.ServiceProvider.GetRequiredService<IDocFlowsRepo<RpnDocFlow>>().GetFirstOrDefaultById(docFlow.Id);
            var stored = await scope.ServiceProvider.GetRequiredService<ITransactionsRepo<RpnDocFlow, RpnTransInfo>>()
                .FindAllByWhereAsync(q => q.DocFlowId == docFlow.Id);

            Assert.AreEqual("1180001", read.Knd);
            Assert.AreEqual("r-1", stored.Single().MessageId);
            // Only one RPN doc flow is inserted here, so id + 1 finds no row and
            // GetFirstOrDefaultById has to return null rather than throw.
            Assert.IsNull(await scope.ServiceProvider.GetRequiredService<IDocFlowsRepo<RpnDocFlow>>().GetFirstOrDefaultById(docFlow.Id + 1));
        }

        [Test]
        public async Task MainDocumentOfATransactionWithoutDescriptionIsAnError()
        {
            var docFlow = await _db.Get<IDocFlowsRepo<FssDocFlow>>().InsertAsync(new FssDocFlow { DocFlowId = "FSS-2", SendDate = DateTime.Now });
            var transactions = _db.Get<ITransactionsRepo<FssDocFlow, FssTransInfo>>();
            // TransCommonInfo "{}" has no main document description, so the first call below
            // throws. The second call uses an id with no transaction row and is expected to throw
            // the same exception type.
            var transaction = await transactions.InsertAsync(new FssTransInfo { DocFlowId = docFlow.Id, TransCode = 1, TransCommonInfo = "{}" });

            Assert.ThrowsAsync<WebModuleSystemException>(() => transactions.GetMainDocument<FssDocFlow, FssTransInfo>(transaction.Id));
            Assert.ThrowsAsync<WebModuleSystemException>(() => transactions.GetMainDocument<FssDocFlow, FssTransInfo>(transaction.Id + 1));
        }
    }
}
