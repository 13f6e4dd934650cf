/*
 * Drives the SocFund screen's routes through the router over a fresh pair of test databases per
 * test, seeding doc flows, transactions and children through the repositories. Dispatch wraps each
 * route in the page's own message form and returns only the answer's "result" member. The router's
 * Build runs in SetUp, before any dispatch. The download test instead starts a full
 * SharedLayerHost with its HTTP service, so that the link the pre-load gives can be fetched over
 * HTTP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Browser.Shared.Json;
using Common.Interfaces.Models.DocFlowTrans;
using Common.MkHandler;
using Common.ProgressEdo;
using Config.Parts;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using EdoHandler;
using Helper.Static.Common.Serialization;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using Router.Base;
using Router.Interfaces;
using Router.SocFund;
using Services.Shared;
using SocFund.Services;

namespace WebModule.Tests
{
    /// <summary>
    /// The SocFund screen's routes (094 over 060 and 025's bases) through 092's router, as 082 registers them, over
    /// SocFund doc flows of the ЕФС-1 group stored in the main database.
    /// </summary>
    public class SocFundRouteTests
    {
        /// <summary>
        /// Holds this test's databases and their service provider, created in SetUp and disposed in
        /// TearDown, so no test sees another's rows.
        /// </summary>
        private TestDatabases _db;
        private IRouter _router;

        /// <summary>
        /// Registers the code-page encodings once for the whole fixture, before any service reads
        /// or writes text in them.
        /// </summary>
        [OneTimeSetUp]
        public void RegisterCodePages() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        [SetUp]
        public void SetUp()
        {
            // Reference lookups are rooted at the test's output directory, so anything the
            // services read relative to that root is found there.
            _db = new TestDatabases(s => s.AddRouter().AddEdoHandler().AddSharedService().AddSocFundService().AddSocFundRouter()
                    .AddMkHandler().AddProgressEdoFactory(),
                config => config.FoldersSettings = new FolderSettings { PathToRootRefDir = TestContext.CurrentContext.TestDirectory });
            _router = _db.Provider.GetRequiredService<IRouter>();
            // Build runs once before the first DispatchAsync, just as SharedLayerHost builds its
            // router right after the host is built.
            _router.Build();
        }

        [TearDown]
        public void TearDown() => _db.Dispose();

        /// <summary>
        /// The route is prefixed with "api/socfund/" and serialized with MessageJson, just as the
        /// page receives it. Only "result" is returned, so these tests never check statusCode.
        /// </summary>
        private async Task<JsonElement> Dispatch(string route, string body = "") =>
            JsonDocument.Parse(MessageJson.Serialize(await _router.DispatchAsync(SharedLayerHost.PageMessage("api/socfund/" + route, body))))
                .RootElement.GetProperty("result");

        /// <summary>
        /// An outgoing ЕФС-1 report (doc flow type 8) of box1 with its progress: the report and the operator's
        /// confirmation done, the delivery notice in processing, no result and no non-delivery notice yet.
        /// </summary>
        private Task<SocFundDocFlow> Store(string docFlowId, string name, string rns, DateTime sendDate, string box = "box1",
            bool isRead = false, params SocFundChildren[] children) =>
            _db.Get<IDocFlowsRepo<SocFundDocFlow>>().InsertAsync(new SocFundDocFlow
            {
                DocFlowId = docFlowId, BoxName = box, GroupId = 1, DocFlowType = 8, DocFlowName = name, Rns = rns, OrgName = "ООО Лес",
                SendDate = sendDate, ReportingRange = "06", IsRead = isRead, Children = children.ToList(),
                Progress = "{\"version\":2,\"departmentType\":\"Pfr\",\"docFlowType\":8,\"docFlowId\":\"" + docFlowId + "\",\"docFlowCommonState\":\"Processing\"," +
                           "\"transStates\":[{\"transCode\":1,\"transactionState\":\"Success\"},{\"transCode\":2,\"transactionState\":\"Success\"}," +
                           "{\"transCode\":3,\"transactionState\":\"Processing\"},{\"transCode\":5,\"transactionState\":-1},{\"transCode\":8,\"transactionState\":-1}]}"
            });

        /// <summary>
        /// Reads one string member from each array element, keeping the array's order, so the
        /// asserts below also check the order.
        /// </summary>
        private static string[] Names(JsonElement items, string member) =>
            items.EnumerateArray().Select(q => q.GetProperty(member).GetString()).ToArray();

        [Test]
        public async Task GroupsGiveTheEfsGroupWithItsUnreadCount()
        {
            // Only "a" is unread in box1: "b" is read and "c" belongs to box2, so box1's unread
            // count must come out as 1.
            await Store("a", "Отчет 1", "1", DateTime.Now);
            await Store("b", "Отчет 2", "2", DateTime.Now, isRead: true);
            await Store("c", "Отчет 3", "3", DateTime.Now, box: "box2");

            var groups = (await Dispatch("groups?boxName=box1")).GetProperty("groups");

            // Store puts every flow in GroupId 1, so the box has exactly one group, ЕФС-1.
            Assert.AreEqual(new[] { "ЕФС-1" }, Names(groups, "name"));
            Assert.AreEqual(1, groups[0].GetProperty("id").GetInt32());
            Assert.AreEqual(1, groups[0].GetProperty("unreadCount").GetInt32());
        }

        [Test]
        public async Task DocFlowsMatchingTheSearchTextComeInTheAskedOrder()
        {
            // The search text "12345" matches the start of the RNS of "a", "c" and "e", and a
            // child's name of "b", while "d" matches nowhere. Because "e" is in box2, three flows
            // remain.
            await Store("a", "Отчет Б", "1234501", new DateTime(2024, 5, 3));
            await Store("b", "Отчет А", "9999999", new DateTime(2024, 5, 1), children: new[] { new SocFundChildren { Name = "Иванов 12345" } });
            await Store("c", "Отчет В", "1234502", new DateTime(2024, 5, 2));
            await Store("d", "Отчет Г", "7777777", new DateTime(2024, 5, 4));
            await Store("e", "Отчет Д", "1234503", new DateTime(2024, 5, 5), box: "box2");

            // The search text goes in the JSON body and the sort column in the query. Sorting by
            // name gives А, Б, В, that is "b", "a", "c".
            var list = await Dispatch("docFlows?boxName=box1&idGroup=1&sortColumnName=name", "{\"commonSearchString\":\"12345\"}");

            Assert.AreEqual(new[] { "Отчет А", "Отчет Б", "Отчет В" }, Names(list.GetProperty("data"), "docFlowName"));
            Assert.AreEqual(3, list.GetProperty("allCount").GetInt32());
            // "b" comes first with RNS 9999999, which shows that it matched only by its child's
            // name.
            Assert.AreEqual(new[] { "9999999", "1234501", "1234502" }, Names(list.GetProperty("data"), "rns"));
            // Without a box no query runs.
            Assert.AreEqual(0, (await Dispatch("docFlows?idGroup=1", "{\"commonSearchString\":\"12345\"}")).GetProperty("data").GetArrayLength());
        }

        [Test]
        public async Task ShortInfoAndTransactionsComeWithTheStoredStates()
        {
            // Transactions are inserted with codes 3, 1, 2, out of order, so the checks below show
            // that the rows come back in code order.
            var docFlow = await Store("a", "Отчет 1", "1234501", DateTime.Now);
            var transactions = _db.Get<ITransactionsRepo<SocFundDocFlow, SocFundTransInfo>>();
            var info = JsonSerializerHelper.JsonSerialize(new DocFlowTransInfo { TransactionInfo = new TransactionInfo { MainDocumentInfo = new DocumentInfo { FileName = "report.xml" } } });
            foreach (var code in new[] { 3, 1, 2 })
                await transactions.InsertAsync(new SocFundTransInfo { DocFlowId = docFlow.Id, TransCode = code, MessageId = "msg-" + code, TransCommonInfo = info });

            var shortInfo = await Dispatch($"shortDocFlowInfo?docFlowId={docFlow.Id}");
            var rows = (await Dispatch($"transactions?docFlowId={docFlow.Id}")).GetProperty("transactionCommonInfo");

            Assert.AreEqual("Соцфонд", shortInfo.GetProperty("to").GetString());
            Assert.AreEqual("1234501", shortInfo.GetProperty("rns").GetString());
            // The states come from the stored Progress JSON, not from the transactions. Of codes
            // 1, 2, 3, 5 and 8 there, code 8 is left out.
            Assert.AreEqual(new[] { 1, 2, 3, 5 }, shortInfo.GetProperty("transStates").EnumerateArray().Select(q => q.GetProperty("transCode").GetInt32()).ToArray());
            // Success turns into "complete", while both Processing and the -1 of code 5 turn into
            // "notSetted".
            Assert.AreEqual(new[] { "complete", "complete", "notSetted", "notSetted" }, Names(shortInfo.GetProperty("transStates"), "transactionState"));
            // One row per stored transaction. In code order 1, 2, 3, the states are complete,
            // complete, notSetted.
            Assert.AreEqual(new[] { "complete", "complete", "notSetted" }, Names(rows, "state"));
        }

        [Test]
        public async Task ChildrenOfADocFlowComeWithReadablePeriods()
        {
            // Both children store range "06" but differ in their Knd, which decides how the range
            // is rendered.
            var docFlow = await Store("a", "Отчет 1", "1234501", DateTime.Now, children: new[]
            {
                new SocFundChildren { Name = "Сведения 1", Knd = "EFS_4FSS", ReportRange = "06", ReportYear = "2024" },
                new SocFundChildren { Name = "Сведения 2", Knd = "EFS_SZP", ReportRange = "06", ReportYear = "2024" }
            });

            // The children route takes the doc flow id in the JSON body, not in the query string.
            var children = await Dispatch("children", $"{{\"id\":{docFlow.Id}}}");

            Assert.AreEqual(new[] { "Сведения 1", "Сведения 2" }, Names(children, "name").OrderBy(q => q).ToArray());
            // The same stored "06" comes back as "полугодие" for one kind and stays "06" for the
            // other. Sorting makes the check independent of the order the children come in.
            Assert.AreEqual(new[] { "06", "полугодие" }, Names(children, "reportRange").OrderBy(q => q).ToArray());
            // Every child carries its parent doc flow's id, not an id of its own.
            Assert.IsTrue(children.EnumerateArray().All(q => q.GetProperty("id").GetInt64() == docFlow.Id));
        }
        [Test]
        public async Task PreLoadedDocumentIsDownloadedFromTheSocFundLink()
        {
            // This test needs the HTTP service, so it makes its own host. Disposing it stops the
            // host, drops its databases and deletes its temp root.
            await using var host = new SharedLayerHost(true);
            await host.Host.StartAsync();
            using var http = new HttpClient { BaseAddress = host.BaseAddress };
            const string reportId = "5e1c2a3b4d6f47808192a3b4c5d6e7f8";
            long transId;
            // The scope ends before the dispatch, so the route reads the rows in a scope of its
            // own.
            using (var scope = host.Host.Services.CreateScope())
            {
                var docFlow = await host.Get<IDocFlowsRepo<SocFundDocFlow>>(scope).InsertAsync(new SocFundDocFlow { DocFlowId = "a", BoxName = "box1", DocFlowType = 8, SendDate = DateTime.Now });
                var info = new DocFlowTransInfo { TransactionInfo = new TransactionInfo { MainDocumentInfo = new DocumentInfo { IdIntoContainer = reportId, FileName = "report.xml" } } };
                transId = (await host.Get<ITransactionsRepo<SocFundDocFlow, SocFundTransInfo>>(scope).InsertAsync(
                    new SocFundTransInfo { DocFlowId = docFlow.Id, MessageId = "msg-1", TransCode = 1, TransCommonInfo = JsonSerializerHelper.JsonSerialize(info) })).Id;
                // The document's id in the container equals the transaction's IdIntoContainer,
                // which is how the pre-load finds it.
                var container = (MemoryStream)new ContainerLoadTests.ContainerBuilder("пакет", "ПФР:2.0", "ОтчетЕФС", "ОтчетЕФС")
                    .Doc("ОтчетЕФС", "report.bin", "<ЭДПФР>1</ЭДПФР>", id: reportId).Build();
                // The mail file is keyed by the transaction's MessageId, so the content route
                // finds the container by "msg-1".
                await host.Get<IEmailFilesRepo>(scope).InsertAsync(new EmailFile { EmailId = "msg-1", FileName = "sfr.zip", Content = container.ToArray() });
            }

            var link = (await host.Dispatch($"api/socfund/preLoadContent?transId={transId}&idIntoContainer={reportId}")).GetProperty("result").GetProperty("loadedUrlPart").GetString();

            // The link takes the form content/{message id}/{document id}, relative to the host's
            // base address.
            Assert.AreEqual($"api/socfund/content/msg-1/{reportId}", link);
            Assert.AreEqual("<ЭДПФР>1</ЭДПФР>", await http.GetStringAsync(link));
        }
    }
}
