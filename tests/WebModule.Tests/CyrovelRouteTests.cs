/*
 * Drives the api/cyrovel routes through SharedLayerHost.Dispatch and checks the JSON answers, with
 * doc flows and transactions written directly through the repositories first. Store inserts one
 * doc flow in its own scope, and Report fills a doc flow with defaults. StoreReportWithAnswers
 * adds a stored progress JSON and five transactions whose main-document file names carry their
 * codes, which Codes parses back out. A new host is made for each test and disposed after it; only
 * the download test starts it, since that test fetches over real HTTP.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Common.Interfaces.Models.DocFlowTrans;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Helper.Static.Common.Serialization;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;

namespace WebModule.Tests
{
    /// <summary>
    /// The statistics department's screen (api/cyrovel): 147's controllers over 090's services, as 082 registers them,
    /// with doc flows and transactions of Cyrovel's report exchange stored in the main database.
    /// </summary>
    public class CyrovelRouteTests
    {
        /// <summary>
        /// Written into every transaction's main-document info and given as the id of the report
        /// document in the container, so the download route can find that document inside the
        /// container.
        /// </summary>
        private const string ReportId = "3c1d5e7f9a2b4c6d8e0f1a3b5c7d9e1f";

        private SharedLayerHost _host;

        // The period names come from the MK dictionaries in the host's reference folder (the output folder).
        [SetUp]
        public void SetUp() => _host = new SharedLayerHost(true);

        [TearDown]
        public async Task TearDown() => await _host.DisposeAsync();

        /// <summary>
        /// Uses a fresh scope for each insert so the scoped repository does not outlive the call;
        /// returns the inserted entity, whose Id the tests use.
        /// </summary>
        private async Task<CyrovelDocFlow> Store(CyrovelDocFlow docFlow)
        {
            using var scope = _host.Host.Services.CreateScope();
            return await _host.Get<IDocFlowsRepo<CyrovelDocFlow>>(scope).InsertAsync(docFlow);
        }

        /// <summary>
        /// Defaults are box1, group 1, type 4, unread, and department 4500; that code comes back as
        /// "ТОГС 4500" in the short info and as the code column of the list.
        /// </summary>
        private static CyrovelDocFlow Report(string name, string okpo, DateTime sent, bool isRead = false, string box = "box1") => new()
        {
            DocFlowId = Guid.NewGuid().ToString("N"), BoxName = box, GroupId = 1, DocFlowType = 4, IsRead = isRead,
            DocFlowName = name, Okpo = okpo, SendDate = sent, OrgName = "ООО \"Лес\"", DepartmentCode = "4500"
        };

        /// <summary>
        /// A report with the department's answers: the report (1), the operator's confirmation (5) answered by its
        /// receipt (6), the receipt notice (2) and the protocol (3), each with its state in the flow's progress.
        /// </summary>
        private async Task<(long DocFlow, long Confirmation)> StoreReportWithAnswers()
        {
            var docFlow = Report("Форма П-1", "06010001", new DateTime(2024, 5, 17));
            // Stores states for codes 1, 2, 3, 5 and 6, with code 3 as Error and the rest as
            // Success; code 6 is not expected back in the short info's state list.
            docFlow.Progress = "{\"version\":2,\"departmentType\":\"Cyrovel\",\"docFlowType\":4,\"docFlowCommonState\":\"Processing\",\"transStates\":[" +
                               "{\"transCode\":1,\"transactionState\":\"Success\"},{\"transCode\":2,\"transactionState\":\"Success\"}," +
                               "{\"transCode\":3,\"transactionState\":\"Error\"},{\"transCode\":5,\"transactionState\":\"Success\"}," +
                               "{\"transCode\":6,\"transactionState\":\"Success\"}]}";
            var id = (await Store(docFlow)).Id;
            using var scope = _host.Host.Services.CreateScope();
            var repo = _host.Get<ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo>>(scope);
            // Each call stores MessageId msg-{code}, a date that is the code's number of hours
            // after midnight on 2024-05-17, and a main document named doc{code}.xml, then returns
            // the new Id.
            async Task<long> Trans(int code, long? answer = null) => (await repo.InsertAsync(new CyrovelTransInfo
            {
                DocFlowId = id, TransCode = code, AnswerId = answer, MessageId = "msg-" + code, Date = new DateTime(2024, 5, 17).AddHours(code),
                TransCommonInfo = JsonSerializerHelper.JsonSerialize(new DocFlowTransInfo { TransactionInfo = new TransactionInfo { MainDocumentInfo = new DocumentInfo { IdIntoContainer = ReportId, FileName = $"doc{code}.xml" } } })
            })).Id;
            await Trans(1);
            // The inner await stores code 6 first, so its Id can become the AnswerId of code 5;
            // the insert order is 1, 6, 5, 2, 3.
            var confirmation = await Trans(5, await Trans(6));
            await Trans(2);
            await Trans(3);
            return (id, confirmation);
        }

        /// <summary>
        /// For example, doc5.xml cut with [3..^4] loses "doc" and ".xml", leaving "5", which parses
        /// to 5.
        /// </summary>
        private static int[] Codes(JsonElement rows) => rows.EnumerateArray().Select(q => int.Parse(q.GetProperty("mainDocument").GetProperty("filename").GetString()[3..^4])).ToArray();

        [Test]
        public async Task GroupsAreCyrovelsWithTheBoxUnreadCounts()
        {
            // In box1, group 1 has two unread reports (a and b), c is read, and the letter d is
            // the only unread item in group 2; e belongs to box2 and is not counted, which gives
            // 2, 1 and 0 for the third group, which has no doc flows.
            await Store(Report("a", "1", DateTime.Now));
            await Store(Report("b", "2", DateTime.Now));
            await Store(Report("c", "3", DateTime.Now, isRead: true));
            var letter = Report("d", "4", DateTime.Now);
            letter.GroupId = 2;
            letter.DocFlowType = 2;
            await Store(letter);
            await Store(Report("e", "5", DateTime.Now, box: "box2"));

            var groups = (await _host.Dispatch("api/cyrovel/groups?boxName=box1")).GetProperty("result").GetProperty("groups").EnumerateArray().ToArray();

            Assert.AreEqual(new[] { "Отчёты", "Письма", "Рассылки" }, groups.Select(q => q.GetProperty("name").GetString()));
            Assert.AreEqual(new[] { 2, 1, 0 }, groups.Select(q => q.GetProperty("unreadCount").GetInt32()));
        }

        [Test]
        public async Task DocFlowsMatchingTheSearchComeInTheAskedOrder()
        {
            // Matches the search 0601 through its name, although its OKPO does not contain it; the
            // second report matches through its OKPO, and the third matches by neither, so
            // allCount is 2.
            var byName = Report("Форма 0601009", "99999999", new DateTime(2024, 5, 18));
            byName.Okud = "0601009";
            // Only this report sets Okud, ReportingRange and ReportingYear, and the period
            // asserted below is read from its row, the second in the sorted result.
            byName.ReportingRange = "1201";
            byName.ReportingYear = "2024";
            await Store(byName);
            await Store(Report("Форма П-1", "06010001", new DateTime(2024, 5, 17)));
            await Store(Report("Форма П-4", "12345678", new DateTime(2024, 5, 19)));

            var answer = await _host.Dispatch("api/cyrovel/docFlows?idGroup=1&boxName=box1&sortColumnName=CodeOrderBy",
                "{\"commonSearchString\":\"0601\"}");

            var result = answer.GetProperty("result");
            Assert.AreEqual(2, result.GetProperty("allCount").GetInt32());
            var rows = result.GetProperty("data").EnumerateArray().ToArray();
            Assert.AreEqual(new[] { "06010001", "99999999" }, rows.Select(q => q.GetProperty("okpo").GetString()));
            Assert.AreEqual("январь", rows[1].GetProperty("period").GetString());
            Assert.AreEqual("4500", rows[1].GetProperty("code").GetString());
        }

        [Test]
        public async Task ShortInfoAndTransactionsComeWithTheirStoredStatesInCyrovelsOrder()
        {
            var (docFlow, _) = await StoreReportWithAnswers();

            // Requesting the short info also marks the doc flow as read, which is checked below
            // through the repository.
            var info = (await _host.Dispatch($"api/cyrovel/shortDocFlowInfo?docFlowId={docFlow}")).GetProperty("result");
            var transactions = (await _host.Dispatch($"api/cyrovel/transactions?docFlowId={docFlow}")).GetProperty("result");

            Assert.AreEqual(("ООО \"Лес\"", "ТОГС 4500", "Отчёты"),
                (info.GetProperty("from").GetString(), info.GetProperty("to").GetString(), info.GetProperty("documentType").GetString()));
            var states = info.GetProperty("transStates").EnumerateArray().ToArray();
            // The expected order is 1, 5, 2, 3 rather than the insert order, with the answer
            // transaction 6 left out; stored Success comes back as complete and Error as error.
            Assert.AreEqual(new[] { 1, 5, 2, 3 }, states.Select(q => q.GetProperty("transCode").GetInt32()));
            Assert.AreEqual(new[] { "complete", "complete", "complete", "error" }, states.Select(q => q.GetProperty("transactionState").ToString()));
            using (var scope = _host.Host.Services.CreateScope())
                Assert.IsTrue((await _host.Get<IDocFlowsRepo<CyrovelDocFlow>>(scope).GetFirstOrDefaultById(docFlow)).IsRead);

            // Four rows, because transaction 6 only appears nested as the answer to 5.
            Assert.AreEqual(4, transactions.GetProperty("transactionCount").GetInt32());
            var rows = transactions.GetProperty("transactionCommonInfo");
            Assert.AreEqual(new[] { 1, 5, 2, 3 }, Codes(rows));
            Assert.AreEqual(new[] { "complete", "complete", "complete", "error" }, rows.EnumerateArray().Select(q => q.GetProperty("state").ToString()));
        }

        [Test]
        public async Task OneTransactionComesWithItsReceiptDisabled()
        {
            var (docFlow, confirmation) = await StoreReportWithAnswers();

            var row = (await _host.Dispatch($"api/cyrovel/transaction?docFlowId={docFlow}&transactionId={confirmation}")).GetProperty("result");

            // The single row is wrapped in a JSON array so Codes can be reused on it.
            Assert.AreEqual(new[] { 5 }, Codes(JsonDocument.Parse($"[{row}]").RootElement));
            Assert.IsFalse(row.GetProperty("disabled").GetBoolean());
            var receipt = row.GetProperty("answerTransaction");
            Assert.AreEqual("doc6.xml", receipt.GetProperty("mainDocument").GetProperty("filename").GetString());
            // The receipt 6 comes nested under answerTransaction and is disabled, while
            // confirmation 5 itself is not.
            Assert.IsTrue(receipt.GetProperty("disabled").GetBoolean());
        }

        [Test]
        public async Task ChangeReadStatusTurnsTheStoredFlag()
        {
            var docFlow = (await Store(Report("a", "1", DateTime.Now))).Id;

            // Each call flips the stored flag and returns the new value: the first call gives true
            // on an unread doc flow and the second gives false. An unknown id comes back as status
            // code 500 in the dispatched answer instead of an exception.
            var first = await _host.Dispatch($"api/cyrovel/changeReadStatus?docFlowId={docFlow}");
            var second = await _host.Dispatch($"api/cyrovel/changeReadStatus?docFlowId={docFlow}");
            var unknown = await _host.Dispatch("api/cyrovel/changeReadStatus?docFlowId=999");

            Assert.IsTrue(first.GetProperty("result").GetBoolean());
            Assert.IsFalse(second.GetProperty("result").GetBoolean());
            Assert.AreEqual(500, unknown.GetProperty("statusCode").GetInt32());
        }

        [Test]
        public async Task PreLoadedReportIsDownloadedFromCyrovelsContentController()
        {
            // Started because the content is later fetched with HttpClient at the host's
            // BaseAddress; the other tests only dispatch.
            await _host.Host.StartAsync();
            var (docFlow, _) = await StoreReportWithAnswers();
            long report;
            using (var scope = _host.Host.Services.CreateScope())
            {
                // The Id of transaction 1, the report itself, is what preLoadContent takes as
                // transId.
                report = _host.Get<ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo>>(scope).DbSet.Single(q => q.DocFlowId == docFlow && q.TransCode == 1).Id;
                var container = (MemoryStream)new ContainerLoadTests.ContainerBuilder("пакет", "Стат:1.0", "отчетСтат", "отчет")
                    .Doc("описаниеОтчета", "desc.bin", "<описание/>")
                    .Doc("отчет", "report.bin", "<отчет>П-1</отчет>", id: ReportId)
                    .Build();
                // EmailId msg-1 equals transaction 1's MessageId, which ties the stored container
                // to that transaction.
                await _host.Get<IEmailFilesRepo>(scope).InsertAsync(new EmailFile { EmailId = "msg-1", FileName = "stat.zip", Content = container.ToArray() });
            }

            var result = (await _host.Dispatch($"api/cyrovel/preLoadContent?transId={report}&idIntoContainer={ReportId}")).GetProperty("result");

            var link = result.GetProperty("loadedUrlPart").GetString();
            // The file name comes from the transaction's main document (doc1.xml), not from the
            // container's report.bin, and the link is made from the message id and the id inside
            // the container.
            Assert.AreEqual(("doc1.xml", $"api/cyrovel/content/msg-1/{ReportId}"), (result.GetProperty("fileName").GetString(), link));
            using var http = new HttpClient { BaseAddress = _host.BaseAddress };
            // The downloaded bytes, decoded as UTF-8, must equal exactly the report document
            // placed in the container.
            Assert.AreEqual("<отчет>П-1</отчет>", Encoding.UTF8.GetString(await http.GetByteArrayAsync(link)));
        }
    }
}
