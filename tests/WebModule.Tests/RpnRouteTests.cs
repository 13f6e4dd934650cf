/*
 * Starts a SharedLayerHost for every test, stores RPN doc flows and transactions through its
 * repositories, dispatches api/rpn routes and checks the JSON they answer. For the download case
 * it also fetches the returned link over HTTP from the host's base address. Each Store helper
 * inserts in a scope of its own and returns the inserted entity, whose database Id the routes then
 * take as docFlowId or transId. TearDown disposes the host asynchronously.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Common.Interfaces.Models.DocFlowTrans;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Helper.Static.Common.Serialization;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;

namespace WebModule.Tests
{
    /// <summary>
    /// The RPN screen's routes under api/rpn (112's controllers over 141's services) through 092's router, and its
    /// download controller over the module's HTTP service, with doc flows stored in the main database.
    /// </summary>
    public class RpnRouteTests
    {
        private SharedLayerHost _host;

        [SetUp]
        public async Task SetUp()
        {
            // The period names of the list come from 083's dictionary files (cp1251) in the host's reference folder.
            _host = new SharedLayerHost(true);
            await _host.Host.StartAsync();
        }

        [TearDown]
        public async Task TearDown() => await _host.DisposeAsync();

        /// <summary>
        /// Returns the inserted entity, whose Id the routes take as docFlowId.
        /// </summary>
        private async Task<RpnDocFlow> Store(RpnDocFlow docFlow)
        {
            using var scope = _host.Host.Services.CreateScope();
            return await _host.Get<IDocFlowsRepo<RpnDocFlow>>(scope).InsertAsync(docFlow);
        }

        private async Task<RpnTransInfo> Store(RpnTransInfo transaction)
        {
            using var scope = _host.Host.Services.CreateScope();
            return await _host.Get<ITransactionsRepo<RpnDocFlow, RpnTransInfo>>(scope).InsertAsync(transaction);
        }

        /// <summary>
        /// Serialises a DocFlowTransInfo naming one main document by its id inside the container,
        /// its file name and its code; this is the text stored in TransCommonInfo.
        /// </summary>
        private static string MainDocument(string id, string fileName, int code) => JsonSerializerHelper.JsonSerialize(new DocFlowTransInfo
        {
            TransactionInfo = new TransactionInfo { MainDocumentInfo = new DocumentInfo { IdIntoContainer = id, FileName = fileName, Code = code } }
        });

        [Test]
        public async Task GroupsAreRpnsWithTheirUnreadCounts()
        {
            await Store(new RpnDocFlow { DocFlowId = "l-1", BoxName = "box1", GroupId = 3, SendDate = DateTime.Now });
            await Store(new RpnDocFlow { DocFlowId = "l-2", BoxName = "box1", GroupId = 3, SendDate = DateTime.Now });
            await Store(new RpnDocFlow { DocFlowId = "r-1", BoxName = "box1", GroupId = 1, SendDate = DateTime.Now, IsRead = true });
            // box2's doc flow is left out of box1's counts and r-1 is already read, so group 3 has
            // 2 unread and group 1 has none.
            await Store(new RpnDocFlow { DocFlowId = "r-2", BoxName = "box2", GroupId = 1, SendDate = DateTime.Now });

            var groups = (await _host.Dispatch("api/rpn/groups?boxName=box1")).GetProperty("result").GetProperty("groups").EnumerateArray()
                .Select(q => (q.GetProperty("id").GetInt32(), q.GetProperty("name").GetString(), q.GetProperty("unreadCount").GetInt32()));

            // All three groups come back, group 2 included although it holds no doc flow, with
            // names from the dictionary.
            Assert.AreEqual(new[] { (1, "Отчёт", 0), (2, "Запрос", 0), (3, "Письма", 2) }, groups);
        }

        [Test]
        public async Task DocFlowsMatchingTheSearchComeInTheAskedOrder()
        {
            var older = await Store(new RpnDocFlow
            {
                DocFlowId = "r-1", BoxName = "box1", GroupId = 1, DocFlowType = 4, DocFlowName = "Отчет об отходах 2024", Filename = "a.xml",
                Inn = "7701000001", Kpp = "770101001", ReportingYear = "2024", ReportingRange = "5", SendDate = new DateTime(2024, 1, 10)
            });
            var newer = await Store(new RpnDocFlow
            {
                DocFlowId = "r-2", BoxName = "box1", GroupId = 1, DocFlowType = 4, DocFlowName = "ОТЧЕТ ОБ ОТХОДАХ 2025", SendDate = new DateTime(2024, 3, 10)
            });
            await Store(new RpnDocFlow { DocFlowId = "r-3", BoxName = "box1", GroupId = 1, DocFlowType = 4, DocFlowName = "Декларация о плате", SendDate = DateTime.Now });
            // Only the two type-4 doc flows with the search word count: r-3 lacks the word, and
            // the type-2 entry is left out although its name contains it.
            await Store(new RpnDocFlow { DocFlowId = "r-1", BoxName = "box1", GroupId = 1, DocFlowType = 2, DocFlowName = "Отчет об отходах", SendDate = DateTime.Now });

            var result = (await _host.Dispatch("api/rpn/docFlows?boxName=box1&idGroup=1&sortColumnName=docFlowName",
                JsonSerializer.Serialize(new { commonSearchString = "отходах" }))).GetProperty("result");

            // The search ignores case, so ОТЧЕТ ОБ ОТХОДАХ 2025 matches отходах.
            Assert.AreEqual(2, result.GetProperty("allCount").GetInt32());
            var data = result.GetProperty("data").EnumerateArray().ToArray();
            // Sorting by docFlowName also ignores case: the 2024 name comes before the 2025 one.
            Assert.AreEqual(new[] { older.Id, newer.Id }, data.Select(q => q.GetProperty("id").GetInt64()));
            // ReportingRange 5 is shown as the period name from the dictionary files, and
            // ReportingYear as the year.
            Assert.AreEqual(("7701000001", "770101001", "прогноз платы за год", "2024"),
                (data[0].GetProperty("inn").GetString(), data[0].GetProperty("kpp").GetString(), data[0].GetProperty("period").GetString(), data[0].GetProperty("year").GetString()));
        }

        [Test]
        public async Task ShortInfoAndTransactionsOfALetterComeWithTheirStoredStates()
        {
            // Progress marks transition 1 as Success and transition 2 as Processing.
            var letter = await Store(new RpnDocFlow
            {
                DocFlowId = "l-1", BoxName = "box1", GroupId = 3, DocFlowType = 5, DocFlowName = "Письмо", OrgName = "ООО Ромашка",
                DepartmentCode = "077", SendDate = new DateTime(2024, 5, 17),
                Progress = "{\"version\":2,\"departmentType\":\"Rpn\",\"docFlowType\":5,\"docFlowId\":\"l-1\",\"docFlowCommonState\":\"Processing\"," +
                           "\"transStates\":[{\"transCode\":1,\"transactionState\":\"Success\"},{\"transCode\":2,\"transactionState\":\"Processing\"}]}"
            });
            var confirmation = await Store(new RpnTransInfo
            {
                DocFlowId = letter.Id, TransCode = 2, MessageId = "m-2", Date = new DateTime(2024, 5, 18), TransCommonInfo = MainDocument("c", "confirmation.xml", 1)
            });
            // Transaction 1 points to transaction 2 through AnswerId, so transactions lists one
            // row with transaction 2 nested as its answerTransaction.
            await Store(new RpnTransInfo
            {
                DocFlowId = letter.Id, TransCode = 1, MessageId = "m-1", AnswerId = confirmation.Id, Date = new DateTime(2024, 5, 17), TransCommonInfo = MainDocument("l", "letter.pdf", 1)
            });

            var info = (await _host.Dispatch($"api/rpn/shortDocFlowInfo?docFlowId={letter.Id}")).GetProperty("result");
            var transactions = (await _host.Dispatch($"api/rpn/transactions?docFlowId={letter.Id}")).GetProperty("result");

            Assert.AreEqual(("РПН 077", "ООО Ромашка", "Письма"),
                (info.GetProperty("from").GetString(), info.GetProperty("to").GetString(), info.GetProperty("documentType").GetString()));
            // Success is shown as complete and Processing as notSetted.
            Assert.AreEqual(new[] { (1, "complete"), (2, "notSetted") }, info.GetProperty("transStates").EnumerateArray()
                .Select(q => (q.GetProperty("transCode").GetInt32(), q.GetProperty("transactionState").ToString())));
            Assert.AreEqual(1, transactions.GetProperty("transactionCount").GetInt32());
            var row = transactions.GetProperty("transactionCommonInfo")[0];
            Assert.AreEqual(("complete", true, "letter.pdf"),
                (row.GetProperty("state").ToString(), row.GetProperty("isIncoming").GetBoolean(), row.GetProperty("mainDocument").GetProperty("filename").GetString()));
            Assert.AreEqual(("notSetted", false), (row.GetProperty("answerTransaction").GetProperty("state").ToString(), row.GetProperty("answerTransaction").GetProperty("isIncoming").GetBoolean()));
            using var scope = _host.Host.Services.CreateScope();
            // Reading the short info also marks the doc flow as read.
            Assert.IsTrue((await _host.Get<IDocFlowsRepo<RpnDocFlow>>(scope).GetFirstOrDefaultById(letter.Id)).IsRead);
        }

        [Test]
        public async Task ChangeReadStatusTogglesTheStoredFlag()
        {
            var docFlow = await Store(new RpnDocFlow { DocFlowId = "r-1", BoxName = "box1", SendDate = DateTime.Now });

            // Each call flips IsRead and answers with the new value: first true, then false.
            var first = await _host.Dispatch($"api/rpn/changeReadStatus?docFlowId={docFlow.Id}");
            var second = await _host.Dispatch($"api/rpn/changeReadStatus?docFlowId={docFlow.Id}");
            // Id + 1 names no stored doc flow, and the route answers 500.
            var unknown = await _host.Dispatch($"api/rpn/changeReadStatus?docFlowId={docFlow.Id + 1}");

            Assert.AreEqual((true, false), (first.GetProperty("result").GetBoolean(), second.GetProperty("result").GetBoolean()));
            Assert.AreEqual(500, unknown.GetProperty("statusCode").GetInt32());
        }

        [Test]
        public async Task ReportsMainDocumentIsDownloadedByItsLink()
        {
            // reportId ties the transaction's main document to the container document with that
            // id, and MessageId msg-rpn ties it to the stored email file.
            const string reportId = "5d2c7a0e9b8f4c6a8e1d3b5f7a9c0e2d";
            var docFlow = await Store(new RpnDocFlow { DocFlowId = "r-1", BoxName = "box1", GroupId = 1, DocFlowType = 4, SendDate = DateTime.Now });
            var transaction = await Store(new RpnTransInfo { DocFlowId = docFlow.Id, TransCode = 1, MessageId = "msg-rpn", TransCommonInfo = MainDocument(reportId, "report.xml", 1) });
            // The container is built in memory with a description and the report document.
            var container = (MemoryStream)new ContainerLoadTests.ContainerBuilder("пакет", "РПН:1.0", "отчетностьРПН", "отчетностьРПН")
                .Doc("Описание", "desc.bin", "<описание/>")
                .Doc("отчетностьРПН", "report.bin", "<отчет>1</отчет>", id: reportId)
                .Build();
            using (var scope = _host.Host.Services.CreateScope())
            {
                // The container is stored as an email file under EmailId msg-rpn, where the
                // download looks for it.
                await _host.Get<IEmailFilesRepo>(scope).InsertAsync(new EmailFile { EmailId = "msg-rpn", FileName = "rpn.zip", Content = container.ToArray() });
            }

            var result = (await _host.Dispatch($"api/rpn/PreLoadTransactionMainDocument?transId={transaction.Id}")).GetProperty("result");
            using var http = new HttpClient { BaseAddress = _host.BaseAddress };
            using var download = await http.GetAsync(result.GetProperty("loadedUrlPart").GetString());

            // The link part is transMainDoc/{transaction id}/{message id}; the download carries
            // the main document's file name report.xml and the report document's content.
            Assert.AreEqual($"api/rpn/transMainDoc/{transaction.Id}/msg-rpn", result.GetProperty("loadedUrlPart").GetString());
            Assert.AreEqual("report.xml", download.Content.Headers.ContentDisposition.FileName);
            Assert.AreEqual("<отчет>1</отчет>", await download.Content.ReadAsStringAsync());
        }
    }
}
