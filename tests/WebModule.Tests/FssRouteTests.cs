/*
 * Each test starts an OS server and a SharedLayerHost constructed with false, and points the
 * host's online-service API and redirect URLs at that server. Tests add doc flows, transactions,
 * answers, boxes and other rows through repositories, each insert in its own scope via Store. They
 * then call routes with _host.Dispatch, which returns JSON with a statusCode and a result, and
 * check the result's rows, order and counts. Some tests also follow the returned links to the
 * server with HttpClient, or read files written to the session temp folder or an export folder.
 * TearDown disposes the host and then the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Linq;
using Common.Interfaces.Enums;
using Common.Interfaces.Models.DocFlowTrans;
using Config.Parts;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.Directions;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using Db.Interfaces.PoADb.Repo;
using ExternalService.Interface;
using ExternalService.Interface.OsIntegration;
using Fss.Services.Interfaces;
using Helper.Static.Common.Serialization;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using Services.Shared.Interfaces;
using TempFldOperator.Interfaces;
using NotificationDocumentType = ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType;

namespace WebModule.Tests
{
    /// <summary>
    /// The FSS screen's routes (018) over FSS's services (145) in the web module's host, with doc flows, transactions
    /// and answers stored in the main database, and the online service's settings pointed at the OS stand-in.
    /// </summary>
    public class FssRouteTests
    {
        private SharedLayerHost _host;
        private OsServer.OsServer _os;

        [SetUp]
        public void SetUp()
        {
            // A new server for each test, so its address and state are not shared between tests.
            _os = new OsServer.OsServer();
            _host = new SharedLayerHost(false);
            // Uri.ToString ends a root address with '/'; the API URL keeps that slash, and the
            // redirect URL is set without it.
            _host.Config.OsIntegrationSettings = new OsIntegrationSettings { ApiServiceUrl = _os.Uri.ToString(), RedirectServiceUrl = _os.Uri.ToString().TrimEnd('/') };
        }

        [TearDown]
        public async Task TearDown()
        {
            // The host is disposed asynchronously before the server it was pointed at.
            await _host.DisposeAsync();
            _os.Dispose();
        }

        /// <summary>
        /// Runs an insert in a scope of its own and disposes the scope after awaiting it; the
        /// returned entity carries its database Id, which later routes take.
        /// </summary>
        private async Task<T> Store<T>(Func<IServiceProvider, Task<T>> insert)
        {
            using var scope = _host.Host.Services.CreateScope();
            return await insert(scope.ServiceProvider);
        }

        /// <summary>
        /// Builds a flow with a fresh Guid in "N" form (32 hex digits, no dashes) as DocFlowId,
        /// with the given box, group, name and read flag and SendDate set to now. The optional
        /// action sets any other field before the insert.
        /// </summary>
        private Task<FssDocFlow> Flow(string box, int group, string name = null, bool isRead = false, Action<FssDocFlow> more = null) =>
            Store(s =>
            {
                var docFlow = new FssDocFlow { DocFlowId = Guid.NewGuid().ToString("N"), BoxName = box, GroupId = group, DocFlowName = name, IsRead = isRead, SendDate = DateTime.Now };
                more?.Invoke(docFlow);
                return s.GetRequiredService<IDocFlowsRepo<FssDocFlow>>().InsertAsync(docFlow);
            });

        /// <summary>
        /// JsonElement.ToString gives the raw text of numbers and "True" or "False" for booleans,
        /// so one helper compares ids, counts and flags as strings.
        /// </summary>
        private static string[] Strings(JsonElement array, string name) => array.EnumerateArray().Select(q => q.GetProperty(name).ToString()).ToArray();

        [Test]
        public async Task GroupsAreTheFundsFourWithTheBoxsUnreadCounts()
        {
            // In box1, group 1 has one unread flow and group 4 has two unread flows and one read
            // one. The box2 flow in group 2 must not count toward box1.
            await Flow("box1", 1);
            await Flow("box1", 4);
            await Flow("box1", 4);
            await Flow("box1", 4, isRead: true);
            await Flow("box2", 2);

            var groups = (await _host.Dispatch("api/fss/groups?boxName=box1")).GetProperty("result").GetProperty("groups");

            // All four groups are listed, in id order, even though groups 2 and 3 have no flows in
            // box1.
            Assert.AreEqual(new[] { "1", "2", "3", "4" }, Strings(groups, "id"));
            Assert.AreEqual(new[] { "Больничные", "Отчеты", "Извещения", "Требования" }, Strings(groups, "name"));
            // Only unread flows count: group 4's read flow leaves 2, and box2's flow leaves group
            // 2 at 0.
            Assert.AreEqual(new[] { "1", "0", "0", "2" }, Strings(groups, "unreadCount"));
        }

        [Test]
        public async Task RequirementsMatchingTheSearchComeInTheAskedOrder()
        {
            // Three requirements in box1, two of them with an RNS containing "770100"; the fourth
            // matches but is in box2.
            await Flow("box1", 4, "Требование 1", more: q => q.Rns = "7701000001");
            await Flow("box1", 4, "Требование 2", more: q => q.Rns = "7701000002");
            await Flow("box1", 4, "Требование 3", more: q => q.Rns = "5500000003");
            await Flow("box2", 4, "Требование 4", more: q => q.Rns = "7701000004");

            // The search text goes in the JSON body, and the sort column and direction go in the
            // query.
            var answer = await _host.Dispatch("api/fss/docFlows?boxName=box1&idGroup=4&sortColumnName=rns&descending=true", "{\"commonSearchString\":\"770100\"}");

            var result = answer.GetProperty("result");
            // allCount counts only the matching rows (2), not all of box1's requirements (3).
            Assert.AreEqual(2, result.GetProperty("allCount").GetInt32());
            // Descending by RNS: 7701000002 before 7701000001.
            Assert.AreEqual(new[] { "7701000002", "7701000001" }, Strings(result.GetProperty("data"), "rns"));
        }

        [Test]
        public async Task RequirementsWithoutASortColumnComeWithTheirUnreadCount()
        {
            await Flow("box1", 4, "Требование 1");
            await Flow("box1", 4, "Требование 2", isRead: true);

            // No sort column, and an empty filter object as the body.
            var answer = await _host.Dispatch("api/fss/docFlows?boxName=box1&idGroup=4", "{}");

            // The route answers 200 without a sort column.
            Assert.AreEqual(200, answer.GetProperty("statusCode").GetInt32());
            var result = answer.GetProperty("result");
            Assert.AreEqual(2, result.GetProperty("allCount").GetInt32());
            // One of the two requirements is unread.
            Assert.AreEqual(1, result.GetProperty("unreadCount").GetInt32());
        }

        [Test]
        public async Task NoticesComeOneRowAGroupInTheAskedOrder()
        {
            // Notices by group: g1 holds a read notice (1 May) and an unread one (2 May), both
            // with RNS 7701000002; g2 holds one read notice with RNS 7701000001. The positional
            // true is isRead.
            await Flow("box1", 3, "Извещение 1", true, q => (q.Rns, q.GroupGuid, q.LastUpdateDate) = ("7701000002", "g1", new DateTime(2024, 5, 1)));
            await Flow("box1", 3, "Извещение 2", more: q => (q.Rns, q.GroupGuid, q.LastUpdateDate) = ("7701000002", "g1", new DateTime(2024, 5, 2)));
            await Flow("box1", 3, "Извещение 3", true, q => (q.Rns, q.GroupGuid, q.LastUpdateDate) = ("7701000001", "g2", new DateTime(2024, 5, 3)));

            // Ascending by RNS, so g2's row (7701000001) comes before g1's (7701000002).
            var result = (await _host.Dispatch("api/fss/docFlows?boxName=box1&idGroup=3&sortColumnName=rns", "{}")).GetProperty("result");

            Assert.AreEqual(new[] { "7701000001", "7701000002" }, Strings(result.GetProperty("data"), "rns"));
            // A group gives one row, unread while any of its notices is.
            Assert.AreEqual(new[] { "True", "False" }, Strings(result.GetProperty("data"), "isRead"));
            // unreadCount counts rows, one per group, so g1 gives 1 even though it holds one
            // unread notice among two.
            Assert.AreEqual(1, result.GetProperty("unreadCount").GetInt32());
        }

        [Test]
        public async Task ShortInfoAndTransactionsOfAReportComeWithTheirStoredStates()
        {
            // A report flow of type 1 whose stored Progress JSON gives transaction 1 as Success
            // and transaction 2 as Processing.
            var report = await Flow("box1", 2, "Отчет 4-ФСС", more: q =>
            {
                q.DocFlowType = 1;
                q.Progress = "{\"version\":2,\"departmentType\":\"Fss\",\"docFlowType\":1,\"docFlowCommonState\":\"Processing\"," +
                             "\"transStates\":[{\"transCode\":1,\"transactionState\":\"Success\"},{\"transCode\":2,\"transactionState\":\"Processing\"}]}";
            });
            // Transaction 1 is stored with State Error.
            await Store(s => s.GetRequiredService<ITransactionsRepo<FssDocFlow, FssTransInfo>>().InsertAsync(new FssTransInfo
                { DocFlowId = report.Id, TransCode = 1, IsVisible = true, State = DocFlowState.Error, TransCommonInfo = "{}" }));
            // Transaction 2 is stored with no State set.
            await Store(s => s.GetRequiredService<ITransactionsRepo<FssDocFlow, FssTransInfo>>().InsertAsync(new FssTransInfo
                { DocFlowId = report.Id, TransCode = 2, IsVisible = true, TransCommonInfo = "{}" }));

            // The short info and the transactions come from two separate routes for the same flow.
            var info = (await _host.Dispatch($"api/fss/shortDocFlowInfo?docFlowId={report.Id}")).GetProperty("result");
            var transactions = (await _host.Dispatch($"api/fss/transactions?docFlowId={report.Id}")).GetProperty("result");

            Assert.AreEqual("Отчеты", info.GetProperty("documentType").GetString());
            // The short info gives notSetted as the common state, although the progress says
            // Processing.
            Assert.AreEqual("notSetted", info.GetProperty("docFlowCommonState").GetString());
            // The short info lists four transaction states: complete and notSetted for the two in
            // the progress, then init twice.
            Assert.AreEqual(new[] { "complete", "notSetted", "init", "init" }, Strings(info.GetProperty("transStates"), "transactionState"));
            // A state stored on the transaction wins over the flow's progress.
            Assert.AreEqual(new[] { "error", "notSetted" }, Strings(transactions.GetProperty("transactionCommonInfo"), "state"));
        }

        [Test]
        public async Task ChildrenOfAGroupComeNewestFirstWithTheOpenRequestsDeadline()
        {
            // An answerable request in g1, updated 2 May.
            var request = await Flow("box1", 1, "Запрос сведений", more: q =>
            {
                (q.GroupGuid, q.DocFlowType, q.MainDocumentType, q.LastUpdateDate) = ("g1", 7, (int)NotificationDocumentType.RequestCheckData, new DateTime(2024, 5, 2));
            });
            // A sick-leave flow in g1, updated 3 May, so it is the newer child.
            var sickLeave = await Flow("box1", 1, "Больничный", more: q => (q.GroupGuid, q.DocFlowType, q.LastUpdateDate) = ("g1", 4, new DateTime(2024, 5, 3)));
            // A flow in g2, which the g1 query must leave out.
            await Flow("box1", 1, "Другой", more: q => q.GroupGuid = "g2");
            // An open answer in state Created, due 7 May, linked to the request both by its
            // DocFlowId text and by its database Id.
            await Store(s => s.GetRequiredService<IDocFlowResponseRepo<FssResponse>>().InsertAsync(new FssResponse
                { DocFlowId = request.DocFlowId, IdDocFlow = request.Id, BoxName = "box1", State = DocFlowResponseState.Created, ExpireDate = new DateTime(2024, 5, 7) }));

            var children = (await _host.Dispatch("api/fss/children", "{\"groupGuid\":\"g1\"}")).GetProperty("result");

            // Newest first by LastUpdateDate: the sick leave (3 May) comes before the request (2
            // May).
            Assert.AreEqual(new[] { sickLeave.Id.ToString(), request.Id.ToString() }, Strings(children, "id"));
            // Only the request has an open answer, so the sick leave has no answerTill property at
            // all.
            Assert.IsFalse(children[0].TryGetProperty("answerTill", out _));
            // The deadline is written without a time zone offset.
            Assert.AreEqual("2024-05-07T00:00:00", children[1].GetProperty("answerTill").GetString());
        }

        [Test]
        public async Task FlowGivenTheSnilsAndSickLeaveOfAnotherJoinsItsGroup()
        {
            // The first flow already holds the SNILS and the sick-leave number and sits in g1; the
            // second sits in g2 and holds neither.
            var first = await Flow("box1", 1, more: q => (q.PersonSnils, q.SickLeaveNumber, q.GroupGuid, q.LastUpdateDate) = ("11122233344", "900000000001", "g1", new DateTime(2024, 5, 2)));
            var second = await Flow("box1", 1, more: q => (q.GroupGuid, q.LastUpdateDate) = ("g2", new DateTime(2024, 5, 3)));

            // The SNILS alone is set first; the sick-leave number follows in a second call.
            await _host.Dispatch("api/fss/snils", $"{{\"docFlowId\":{second.Id},\"value\":\"11122233344\"}}");
            await _host.Dispatch("api/fss/sickLeave", $"{{\"docFlowId\":{second.Id},\"value\":\"900000000001\"}}");
            // An empty value is sent to check the refusal; it must not undo the earlier change.
            var empty = await _host.Dispatch("api/fss/sickLeave", $"{{\"docFlowId\":{second.Id},\"value\":\"\"}}");

            var children = (await _host.Dispatch("api/fss/children", "{\"groupGuid\":\"g1\"}")).GetProperty("result");
            // After both values match the first flow, the second flow is in g1 and, being newer (3
            // May), comes first.
            Assert.AreEqual(new[] { second.Id.ToString(), first.Id.ToString() }, Strings(children, "id"));
            // The empty sick-leave value is refused with 400 and an error text.
            Assert.AreEqual(400, empty.GetProperty("statusCode").GetInt32());
            Assert.AreEqual("Передан пустой больничный!", empty.GetProperty("result").GetProperty("errorText").GetString());
        }

        [Test]
        public async Task RequirementsAttachmentIsDecodedByTheTc300Loader()
        {
            // A requirement XML in an "urn:fss" namespace whose attachment has a name, an
            // extension and Base64 content.
            var xml = "<requirement xmlns=\"urn:fss\"><doc><attachment><name>Вложение_303</name><ext>zip</ext>" +
                      $"<content>{Convert.ToBase64String(Encoding.UTF8.GetBytes("архив"))}</content></attachment></doc></requirement>";
            using var scope = _host.Host.Services.CreateScope();
            var loader = _host.Get<IFssTC300ContentLoader>(scope);

            // GetContent reads the XML stream and returns the attachment's file name and its
            // decoded content.
            var (fileName, content) = await loader.GetContent(new MemoryStream(Encoding.UTF8.GetBytes(xml)), NotificationDocumentType.RequirementDocumentsDeskAudit);

            Assert.IsTrue(loader.IsSupported(NotificationDocumentType.RequirementDocumentsDeskAudit));
            // The loader claims the desk-audit requirement type and not the FSS notice type.
            Assert.IsFalse(loader.IsSupported(NotificationDocumentType.NoticeFSS));
            // Only the end of the name is checked: "-" plus the attachment's name and extension;
            // the prefix before it is not fixed.
            StringAssert.EndsWith("-Вложение_303.zip", fileName);
            Assert.AreEqual("архив", new StreamReader(content).ReadToEnd());
        }

        [Test]
        public async Task AnswerToADeskAuditRequirementIsOpenedInTheOnlineServicesEditor()
        {
            // Login and password for box1, used when the answer is opened in the online service.
            await Store(s => s.GetRequiredService<IBoxesRepo>().InsertAsync(new Boxes { Id = "box1", Email = "user@os", Password = "secret" }));
            // A requirement of type 7 whose main document is a desk-audit requirement, which is
            // the kind this route answers.
            var requirement = await Flow("box1", 4, "Требование", more: q =>
                (q.DocFlowType, q.MainDocumentType) = (7, (int)NotificationDocumentType.RequirementDocumentsDeskAudit));

            var link = (await _host.Dispatch($"api/fss/createFssRequirementAnswer?docFlowId={requirement.Id}")).GetProperty("result").GetString();

            // Redirects are not followed so the Location header can be read, and the proxy is off
            // so the request reaches the local server.
            using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseProxy = false });
            using var editor = await client.GetAsync(link);
            Assert.AreEqual(HttpStatusCode.Redirect, editor.StatusCode);
            // The link redirects to the editor's create path with the form code
            // FSS_OTVET_ZAPRDOC_KP.
            Assert.AreEqual("/create?knd=FSS_OTVET_ZAPRDOC_KP", editor.Headers.Location.ToString());
        }

        /// <summary>
        /// Two users of the online service share its address: the client taken with one user's session token still
        /// sends that token after another client is taken with another's.
        /// </summary>
        [Test]
        public async Task AClientKeepsItsSessionTokenWhenAnotherUserTakesAClient()
        {
            using var scope = _host.Host.Services.CreateScope();
            // The token comes from the online service's login route, using the credentials the
            // server accepts.
            var token = await _host.Get<IOsAuthService>(scope).AuthByLoginAndPassword("user@os", "secret");
            var support = _host.Get<IIntegrationSupport>(scope);
            var address = new Uri(_host.Config.OsIntegrationSettings.ApiServiceUrl);
            // Both clients share the address and the "swagger" base path; only the token differs.
            var own = support.GetBaseHttpClient(address, "swagger", token);
            var other = support.GetBaseHttpClient(address, "swagger", "expired");

            using var ownAnswer = await own.PostAsync("api/v1/desktop/authCode", null);
            using var otherAnswer = await other.PostAsync("api/v1/desktop/authCode", null);

            // Comparing both codes as one tuple shows both results in any failure message.
            Assert.AreEqual((HttpStatusCode.OK, HttpStatusCode.Unauthorized), (ownAnswer.StatusCode, otherAnswer.StatusCode));
        }

        [Test]
        public async Task AnswersToAnUnknownFlowOrToAFlowThatIsNoRequirementAreRefused()
        {
            // A report of type 1, which exists but is not a requirement.
            var report = await Flow("box1", 2, "Отчет", more: q => q.DocFlowType = 1);

            // No flow has id 999.
            var unknown = await _host.Dispatch("api/fss/createFssRequirementAnswer?docFlowId=999");
            var notRequirement = await _host.Dispatch($"api/fss/createFssRequirementAnswer?docFlowId={report.Id}");
            var noConfirmation = await _host.Dispatch("api/fss/sendConfirmationNoticeFss?docFlowId=999");

            // The unknown id gives a 500 whose text wraps the inner "not found" message.
            Assert.AreEqual(500, unknown.GetProperty("statusCode").GetInt32());
            Assert.AreEqual("При попытке отправки ответа, произошла неожиданная ошибка. Текст ошибки:\nПо переданному id не найдено ДО [999]!",
                unknown.GetProperty("result").GetProperty("errorText").GetString());
            // The report is refused by its id, with its own 500 text.
            Assert.AreEqual(500, notRequirement.GetProperty("statusCode").GetInt32());
            Assert.AreEqual($"Документооборот [{report.Id}] не является требованием документов", notRequirement.GetProperty("result").GetProperty("errorText").GetString());
            // The confirmation route gives a different not-found text for the same missing id.
            Assert.AreEqual(500, noConfirmation.GetProperty("statusCode").GetInt32());
            Assert.AreEqual("Не найден документооборот по id 999", noConfirmation.GetProperty("result").GetProperty("errorText").GetString());
        }

        [Test]
        public async Task SpdulIsGivenWholeOrByTheNamesThatHoldTheSearchText()
        {
            // Without searchText the route returns the whole list.
            var all = (await _host.Dispatch("api/fss/requirements/spdul")).GetProperty("result");
            var found = (await _host.Dispatch("api/fss/requirements/spdul?searchText=паспорт")).GetProperty("result");

            // The whole list has 31 entries, and code 21 is one of them.
            Assert.AreEqual(31, all.GetArrayLength());
            Assert.AreEqual("Паспорт гражданина Российской Федерации", all.EnumerateArray().Single(q => q.GetProperty("code").GetInt32() == 21).GetProperty("name").GetString());
            // Four codes match; code 21, whose name begins with a capital letter, is not among the
            // hits for the lowercase search text.
            Assert.AreEqual(new[] { "2", "9", "22", "28" }, Strings(found, "code"));
        }

        /// <summary>
        /// The fund's message as its SEDO service hands it over: the message's content in Base64 inside a SOAP answer.
        /// </summary>
        private static string Envelope(string message) =>
            "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:t=\"http://www.fss.ru/integration/types/sedo/v01\"><s:Body>" +
            "<t:getMessageResponse><t:result><t:uuid>req-uuid</t:uuid><t:messageType>8</t:messageType><t:recipientId>7701000001</t:recipientId>" +
            $"<t:needConfirm>false</t:needConfirm><t:message>{Convert.ToBase64String(Encoding.UTF8.GetBytes(message))}</t:message></t:result>" +
            "</t:getMessageResponse></s:Body></s:Envelope>";

        [Test]
        public async Task ApprovalOfARequestToCheckDataIsADraftInTheOnlineServiceAndARefusalAFile()
        {
            // A fixed document id that ties the transaction's main document to the document inside
            // the container.
            const string requestId = "5d2c7e1a9b3f4c6d8e0a1b2c3d4e5f60";
            await Store(s => s.GetRequiredService<IBoxesRepo>().InsertAsync(new Boxes { Id = "box1", Email = "user@os", Password = "secret" }));
            // A request of type 7 whose main document is a request to check data.
            var request = await Flow("box1", 1, "Запрос", more: q => (q.DocFlowType, q.MainDocumentType) = (7, (int)NotificationDocumentType.RequestCheckData));
            // The transaction info gives the main document's id in the container, its file name
            // request.xml and its code.
            var info = new DocFlowTransInfo { TransactionInfo = new TransactionInfo { MainDocumentInfo = new DocumentInfo { IdIntoContainer = requestId, FileName = "request.xml", Code = (int)NotificationDocumentType.RequestCheckData } } };
            // The transaction's MessageId "msg-2" links it to the email file stored under the same
            // EmailId.
            var transaction = await Store(s => s.GetRequiredService<ITransactionsRepo<FssDocFlow, FssTransInfo>>().InsertAsync(new FssTransInfo
                { DocFlowId = request.Id, MessageId = "msg-2", TransCode = 1, IsVisible = true, TransCommonInfo = JsonSerializerHelper.JsonSerialize(info) }));
            // The container holds one document whose content is the SOAP envelope carrying the
            // request XML, with requestId as its id.
            var container = (MemoryStream)new ContainerLoadTests.ContainerBuilder("пакет", "ФСС:1.0", "ИзвещениеФСС", "ИзвещениеФСС")
                .Doc("ЗапросНаПроверкуСведений", "request.bin", Envelope("<запрос>2</запрос>"), id: requestId).Build();
            await Store(s => s.GetRequiredService<IEmailFilesRepo>().InsertAsync(new EmailFile { EmailId = "msg-2", FileName = "fss.zip", Content = container.ToArray() }));

            // The approval returns a URL and a package id.
            var approve = (await _host.Dispatch($"api/fss/sendFssApproveCheckData?idDocFlow={request.Id}&transactionId={transaction.Id}")).GetProperty("result");
            // The refusal text is passed in the query string as it is.
            var refuse = await _host.Dispatch($"api/fss/sendFssRefuseCheckData?idDocFlow={request.Id}&textRefuse=Сведения неверны&transactionId={transaction.Id}");

            using var client = new HttpClient();
            // Following the approval URL gives the editor page titled with request.xml, the file
            // name stored in the transaction info.
            Assert.AreEqual("Редактор документа request.xml", await client.GetStringAsync(approve.GetProperty("url").GetString()));
            // The package id must be set, not an empty Guid.
            Assert.AreNotEqual(Guid.Empty.ToString(), approve.GetProperty("packageId").GetString());
            Assert.IsTrue(refuse.GetProperty("result").GetBoolean());
            var session = _host.Host.Services.GetRequiredService<ITempFldOperator>().CurrentSessionTempFolder;
            // The refusal text is written to refuse_{DocFlowId}_{transaction Id}.txt in the host's
            // session temp folder.
            Assert.AreEqual("Сведения неверны", File.ReadAllText(Path.Combine(session, $"refuse_{request.DocFlowId}_{transaction.Id}.txt")));
        }

        [Test]
        public async Task RequirementsWindowListsTheBoxsOpenRnsAndWritesTheApplicationToItsExportFolder()
        {
            // The box that 082's Window.ShowWithBoxname keeps for the requirements window.
            _host.Host.Services.GetRequiredService<IKeyValueCache>().Set("fss_req_boxname", "box1234");
            // Four directions for box1234: 7701000001 open twice, 7701000002 closed since
            // yesterday, and 7701000003 open but with FSS registration "fss" instead of "eln".
            foreach (var (rns, regNo, openTo) in new[] { ("7701000001", "eln", 1), ("7701000001", "eln", 2), ("7701000002", "eln", -1), ("7701000003", "fss", 1) })
            {
                // OpenTo is now shifted by the given number of days, so -1 has already passed.
                await Store(s => s.GetRequiredService<IDirectionsFssRepo>().InsertAsync(new FssDirection { BoxName = "box1234", Rns = rns, FssRegNo = regNo, OpenTo = DateTime.Now.AddDays(openTo) }));
            }
            // A legal person whose stored RNS differs from the one the application sends.
            await Store(s => s.GetRequiredService<ILegalPersonRepo>().InsertAsync(new LegalPerson { Id = "LP1", Inn = "7701000001", Rns = "old" }));
            // The export folder the test expects for box1234, under the application's base
            // directory; it is removed in finally.
            var export = Path.Combine(AppContext.BaseDirectory, "EXPTbox1.234");

            try
            {
                // The RNS list is read before the application is sent.
                var list = (await _host.Dispatch("api/fss/requirements/rns")).GetProperty("result");
                await _host.Dispatch("api/fss/requirements/application",
                    "{\"id\":\"LP1\",\"isLegal\":true,\"rns\":\"7701000001\",\"kpsFss\":\"12\",\"inn\":\"7701000001\",\"kpp\":\"770101001\",\"name\":\"ООО Ромашка\"}");

                // Only 7701000001 is listed, and only once, although two of its directions are
                // open.
                Assert.AreEqual(new[] { "7701000001" }, list.EnumerateArray().Select(q => q.GetString()).ToArray());
                // Exactly one application file for the RNS must be in the export folder; the part
                // of its name between the RNS and "_request" is not fixed.
                var application = XDocument.Load(Directory.GetFiles(export, "Application_7701000001_*_request.xml").Single());
                XNamespace ls = "http://www.fss.ru/integration/types/ls/v01";
                // The fields are read in the ls namespace: fullName from the legal-entity request,
                // kpsNum from the common data.
                Assert.AreEqual("ООО Ромашка", application.Root.Element(ls + "SvedSostRaschJurRequest").Element(ls + "fullName").Value);
                Assert.AreEqual("12", application.Root.Element(ls + "CommonDataType").Element(ls + "kpsNum").Value);
                // Sending the application also updates the stored legal person's RNS and KPS.
                var person = await Store(s => s.GetRequiredService<ILegalPersonRepo>().GetFirstWhereId("LP1"));
                Assert.AreEqual(("7701000001", "12"), (person.Rns, person.KpsFss));
            }
            finally
            {
                // The export folder is deleted even when an assertion fails.
                if (Directory.Exists(export)) Directory.Delete(export, true);
            }
        }
    }
}
