/*
 * Exercises the api/poa routes end to end. SetUp and the helpers seed boxes, a direction, a
 * certificate and PoA rows through the host's repositories. Each test then dispatches a route
 * message through the built router and checks both the JSON answer and the row read back from the
 * PoA database. Dispatch serialises the router's result with MessageJson and parses it again, so
 * the assertions read the same JSON shape the router hands out. Stored reads through a fresh scope
 * that is separate from the ones the routes used. HostSender records every send, so the send path
 * is checked without a transport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml;
using Browser.Shared;
using Browser.Shared.Json;
using Common.Interfaces.Enums;
using Config;
using Config.Interfaces;
using Config.Parts;
using Db.Interfaces.Entities.DoverDb;
using DocumentSenderService.Interfaces;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.Directions;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using Db.Interfaces.PoADb.Repo;
using Helper.Static.Common.Stream;
using IxdeTro;
using IxdeTro.Interface.Base;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Operations;
using PoA.Interface.StorageAdapter;
using PoA.Mapper.Models.Impl;
using Router.Base;
using Router.Interfaces;
using Router.PoA.Support;
using Router.Shared.Support.WebView;
using SendToDepartmentService.Interfaces;
using SenderIdentification.Interfaces;
using SenderIdentification.Interfaces.Models;
using SignFileService.Interfaces;

namespace WebModule.Tests
{
    /// <summary>
    /// The api/poa routes of 075 through 092's router, with the PoA services, the online service's integration and the
    /// crypto service as 082 registers them, over the web module's databases, the OS stand-in and the crypto engine's
    /// stand-in, and the host's sender to the departments as a double. The principal's head, Иванов Иван Иванович of INN
    /// 7701000001, has a certificate in the store, listed among box1's personal certificates.
    /// </summary>
    public class PoARouteTests
    {
        /// <summary>
        /// The host's transport to the departments (082 takes it from its host), keeping what it is given.
        /// </summary>
        private sealed class HostSender : IDocumentSenderService
        {
            /// <summary>
            /// Each call appends one entry in call order; tests read it with Single, which proves
            /// that exactly one send happened.
            /// </summary>
            public List<(string Id, DepartmentsType Department, IInfoForSend Sender)> Sent { get; } = new();

            public string SendDocumentGetDocFlowId(string idElectronPoa, DepartmentsType department, IInfoForSend senderOrgInfo)
            {
                Sent.Add((idElectronPoa, department, senderOrgInfo));
                // The id is numbered from the count after the append, so the first send returns
                // df-1, which the sign-and-send test expects to find stored as the PoA's
                // DocFlowId.
                return "df-" + Sent.Count;
            }

            /// <summary>
            /// Throws, so a route that reaches the FSS response path during these tests fails with
            /// NotSupportedException.
            /// </summary>
            public void SendFssResponse(string containerPath, string headers, string boxname) => throw new NotSupportedException();
        }

        private TestCertStore _store;
        private HostSender _sender;
        /// <summary>
        /// Owns the databases and the service provider; it is created anew in each SetUp and
        /// disposed in TearDown.
        /// </summary>
        private PoAHost _host;
        private IRouter _router;

        [SetUp]
        public async Task SetUp()
        {
            _store = new TestCertStore();
            // The returned value is stored below as box1's CertThumb, which is how the sign and
            // send routes reach this certificate; tests take the certificate away again by the
            // name signer.
            var signer = _store.AddPersonal("signer", "CN=Иванов Иван Иванович, SURNAME=Иванов, GIVENNAME=Иван Иванович, 1.2.643.100.4=7701000001");
            // Initialize follows Create, and the same instance is then registered as a singleton,
            // so the sign route and the later signature check in the sign-and-send test use one
            // engine.
            var crypto = IxdeTroFactory.Create(null, null, null);
            IxdeTroFactory.Initialize(null);
            // _sender is assigned inside the registration, so the list the tests read and the
            // resolved IDocumentSenderService are the same object.
            _host = new PoAHost(s => s.AddRouter().AddPoAErrorHandler().AddSingleton<IIxdeTro>(crypto)
                .AddScoped<ISenderIdentificationService, SenderIdentification.SenderIdentification>()
                .AddScoped<ISignFileService, SignFileService.SignFileService>()
                .AddScoped<ISendToDepartmentService, SendToDepartmentService.SendToDepartmentService>()
                .AddSingleton<IDocumentSenderService>(_sender = new HostSender()));
            // box1 is the principal's box, with the signer's INN and a KPP; the send route sends
            // from it.
            await _host.Get<IBoxesRepo>().InsertAsync(new Boxes { Id = "box1", Inn = "7701000001", Kpp = "770101001", Email = "user@os", Password = "secret" });
            // box2 has the representative's INN, and both Add and create leave new PoAs in it.
            await _host.Get<IBoxesRepo>().InsertAsync(new Boxes { Id = "box2", Inn = "7702000002", Email = "rep@os", Password = "secret" });
            // The direction code 7701 is the same value that the create body passes as numberIFns.
            await _host.Get<IDirectionsFnsRepo>().InsertAsync(new FnsDirection { BoxName = "box1", CodeIFns = "7701" });
            // Links the thumbprint to box1; tests that remove the certificate from the store keep
            // this row, so the routes find a thumbprint with no certificate behind it.
            await _host.Get<IPrivateCertsRepo>().InsertAsync(new PrivateCert { BoxName = "box1", CertThumb = signer });
            _router = _host.Db.Provider.GetRequiredService<IRouter>();
            // Build runs once per test and before any Dispatch, so the routes are collected from
            // the registrations above.
            _router.Build();
        }

        [TearDown]
        public void TearDown()
        {
            _host.Dispose();
            _store.Dispose();
        }

        /// <summary>
        /// Callers pass only the tail of the address (/count, ?type=allow, /sign?id=…), which is
        /// appended to the api/poa prefix; tests then read statusCode and result from the parsed
        /// answer.
        /// </summary>
        private async Task<JsonElement> Dispatch(string route, string body = "") =>
            JsonDocument.Parse(MessageJson.Serialize(await _router.DispatchAsync(new RouteMessage
            {
                MessageType = MessageType.Route, Route = "https://web.referent/api/poa" + route, Body = body, RequestId = "req-1"
            }))).RootElement;

        /// <summary>
        /// Puts an electronic PoA straight into the table in the given status, skipping create, so
        /// a test can start at any point of the lifecycle; the principal's INN is box1's and the
        /// representative's is box2's.
        /// </summary>
        private async Task<ElectronPoA> Add(PoAStatus status, byte[] xml = null)
        {
            var poa = new ElectronPoA
            {
                Id = Guid.NewGuid(), Status = status, FileXml = xml ?? _host.Xml(FormatVersion.OnDovel501), FileName = "ON_DOVEL.xml",
                Number = "77-01/24", BoxName = "box2", Department = DepartmentsType.Fns, DateOfAdd = DateTime.Now,
                BeginDate = new DateTime(2024, 1, 10), ExpireDate = DateTime.Today.AddYears(1),
                PrincipalInn = "7701000001", RepresentativeInn = "7702000002"
            };
            await _host.Get<IElectronPoARepo>().InsertAsync(poa);
            return poa;
        }

        private async Task<ElectronPoA> Stored(Guid id)
        {
            // Returns null once the row is gone, which the delete test relies on.
            using var scope = _host.Db.Provider.CreateScope();
            return await scope.ServiceProvider.GetRequiredService<IElectronPoARepo>().SelectFirsOrDefault(id);
        }

        /// <summary>
        /// A paper PoA as the PoA table keeps it: the ON_DOV document (КНД 1167005) or NO_DOVER 5.03 (КНД 1166005).
        /// </summary>
        private async Task AddPaper(string id, FormatVersion format, string number)
        {
            // For OnDov502RefType the OnDov502 document is generated and then unwrapped below; any
            // other format is stored as generated.
            var xml = _host.Xml(format == FormatVersion.OnDov502RefType ? FormatVersion.OnDov502 : format, number);
            if (format == FormatVersion.OnDov502RefType)
            {
                var file = new XmlDocument();
                file.LoadXml(Encoding.GetEncoding("windows-1251").GetString(xml));
                // Keeps only the root element's inner XML behind a new windows-1251 declaration,
                // so the stored file begins at the root's first child.
                xml = Encoding.GetEncoding("windows-1251").GetBytes("<?xml version=\"1.0\" encoding=\"windows-1251\"?>" + file.DocumentElement.InnerXml);
            }
            // Dates is a fixed begin date and DateExp a date one year from today, both as
            // dd.MM.yyyy strings, so the entry stays in force whenever the test runs.
            await _host.Get<IPowerOfAttorneyRepo>().InsertAsync(new PowerOfAttorneyDbEntry
            {
                Id = id, Number = number, Inn = "7701000001", InnPowerOfAttorney = "7702000002", FileXml = xml,
                Dates = "10.01.2024", DateExp = DateTime.Today.AddYears(1).ToString("dd.MM.yyyy")
            });
        }

        [Test]
        public async Task ListAndCountGoOverStoredPoAsOfBothFormats()
        {
            // One paper PoA per format for the same principal and representative, so count and
            // list have to handle both formats.
            await AddPaper("P1", FormatVersion.OnDov502RefType, "ON-1");
            await AddPaper("P2", FormatVersion.NoDover503RefType, "NO-2");

            var count = await Dispatch("/count");
            var list = await Dispatch("?type=allow");

            Assert.AreEqual(2, count.GetProperty("result").GetProperty("allCount").GetInt32());
            Assert.AreEqual(2, count.GetProperty("result").GetProperty("byType").GetProperty("allow").GetInt32());
            var page = list.GetProperty("result");
            Assert.AreEqual(2, page.GetProperty("count").GetInt32());
            // next is false because both rows fit on the first page.
            Assert.IsFalse(page.GetProperty("next").GetBoolean());
            // The route's order is not asserted, so rows are sorted by id: items[0] is P1 (the
            // ON_DOV entry) and items[1] is P2 (the NO_DOVER one).
            var items = page.GetProperty("data").EnumerateArray().OrderBy(q => q.GetProperty("id").GetString()).ToArray();
            Assert.AreEqual(new[] { "ON-1", "NO-2" }, items.Select(q => q.GetProperty("number").GetString()).ToArray());
            // The entries are inserted without any company name, so both names come from the
            // generated files of the two formats.
            Assert.AreEqual(new[] { "ООО Доверитель", "ООО Доверитель" }, items.Select(q => q.GetProperty("from").GetProperty("companyName").GetString()).ToArray());
            Assert.AreEqual("7702000002", items[1].GetProperty("to").GetProperty("inn").GetString());
            // valid follows from DateExp lying a year ahead.
            Assert.AreEqual("valid", items[0].GetProperty("status").GetString());
        }

        /// <summary>
        /// api/poa/create for the principal's organisation, whose head is Иванов, and the representative (by default
        /// another organisation; L3 is the principal's branch, of its INN).
        /// </summary>
        private async Task<JsonElement> Create(string to = "L2")
        {
            // N1 is the head that L1 names through PostPersonId; L2 has box2's INN, and L3 shares
            // L1's INN but has its own KPP.
            await _host.Get<INaturalPersonRepo>().InsertAsync(new NaturalPerson { Id = "N1", Inn = "770100000011", LastName = "Иванов", FirstName = "Иван", Patronymic = "Иванович" });
            await _host.Get<ILegalPersonRepo>().InsertAsync(new LegalPerson { Id = "L1", Inn = "7701000001", Kpp = "770101001", Name = "ООО Доверитель", PostPersonId = "N1" });
            await _host.Get<ILegalPersonRepo>().InsertAsync(new LegalPerson { Id = "L2", Inn = "7702000002", Kpp = "770201001", Name = "ООО Представитель" });
            await _host.Get<ILegalPersonRepo>().InsertAsync(new LegalPerson { Id = "L3", Inn = "7701000001", Kpp = "770102001", Name = "Филиал ООО Доверитель" });
            // from and to are LegalPerson ids, the dates are dd.MM.yyyy strings, and numberIFns
            // matches box1's direction.
            return await Dispatch("/create", "{\"number\":\"77-02/24\",\"createdAt\":\"01.02.2024\",\"useBefore\":\"01.02.2025\",\"from\":\"L1\",\"to\":\"" + to + "\",\"numberIFns\":\"7701\"}");
        }

        [Test]
        public async Task CreateStoresANewPoAAndDeleteRemovesIt()
        {
            var created = await Create();
            // The answer carries the new PoA's Guid as a string under result.id.
            var id = Guid.Parse(created.GetProperty("result").GetProperty("id").GetString());
            var poa = await Stored(id);
            var deleted = await Dispatch("/delete?id=" + id);

            Assert.AreEqual(200, created.GetProperty("statusCode").GetInt32());
            // The new PoA lands in box2, the box whose INN is L2's, in status Created and with
            // L1's name as the principal.
            Assert.AreEqual((PoAStatus.Created, "box2", "77-02/24", "ООО Доверитель"), (poa.Status, poa.BoxName, poa.Number, poa.PrincipalName));
            // The file is windows-1251 text; the head's surname in it shows that create followed
            // L1's PostPersonId to N1.
            StringAssert.Contains("Иванов", Encoding.GetEncoding("windows-1251").GetString(poa.FileXml));
            Assert.AreEqual(200, deleted.GetProperty("statusCode").GetInt32());
            // After delete, Stored finds no row at all.
            Assert.IsNull(await Stored(id));
        }

        [Test]
        public async Task CreateBasedOnAStoredPoAStoresItsElectronicForm()
        {
            await AddPaper("P1", FormatVersion.OnDov502RefType, "ON-1");

            // createBasedOn takes the paper entry's string id rather than a Guid.
            var answer = await Dispatch("/createBasedOn?id=P1");

            var poa = await Stored(Guid.Parse(answer.GetProperty("result").GetProperty("id").GetString()));
            // The number ON-1 is carried over from the paper entry, and the new row again goes to
            // box2.
            Assert.AreEqual((PoAStatus.UploadServiceGeneratedDocument, "box2", "ON-1"), (poa.Status, poa.BoxName, poa.Number));
            StringAssert.StartsWith("ON_DOVEL_", poa.FileName);
            // The form code in the new file differs from the paper entry's, so the stored XML was
            // generated anew rather than copied from P1.
            StringAssert.Contains("КНД=\"1110310\"", Encoding.GetEncoding("windows-1251").GetString(poa.FileXml));
        }

        /// <summary>
        /// A PoA made by create for the principal's branch goes into the online service's editor and is read back by the
        /// import (the job that PoAFromOsLoader runs) in the format create wrote: it passes the schema that 167 ships
        /// and, unsigned with the principal's INN as the representative's, waits for the local signature; sign signs it
        /// with its head's certificate, send hands it to the host's sender from the principal's box, and changeStatus
        /// takes it on step by step to its last status.
        /// </summary>
        [Test]
        public async Task CreatedPoAIsReadBackFromTheOnlineServiceSignedAndSent()
        {
            var id = Guid.Parse((await Create("L3")).GetProperty("result").GetProperty("id").GetString());
            // The import below is expected to find this PoA in the online service, where
            // generateEditorUrl has put it.
            var editor = await Dispatch("/generateEditorUrl?id=" + id);
            using (var scope = _host.Db.Provider.CreateScope())
                await scope.ServiceProvider.GetRequiredService<IPoADocLoadFromImportLoader>().UpdateDocFromOsForAll();
            var imported = await Stored(id);
            var sign = await Dispatch("/sign?id=" + id);
            var signed = await Stored(id);
            var send = await Dispatch("/send?id=" + id);
            var sent = await Stored(id);
            // Three changeStatus calls in a row: the first two advance the status, and the third
            // answers 500 once the PoA is at ConfirmedInFfms.
            var changes = new[] { await Dispatch("/changeStatus?id=" + id), await Dispatch("/changeStatus?id=" + id), await Dispatch("/changeStatus?id=" + id) };

            Assert.AreEqual(200, editor.GetProperty("statusCode").GetInt32());
            // ErrorText is empty rather than null after a clean import, and the representative's
            // KPP and name are L3's, read back from the file.
            Assert.AreEqual((PoAStatus.DocNotifyReceiveWaitSign, "", "7701000001", "770102001", "Филиал ООО Доверитель"),
                (imported.Status, imported.ErrorText, imported.RepresentativeInn, imported.RepresentativeKpp, imported.RepresentativeName));
            Assert.AreEqual((200, PoAStatus.ReadyToSend), (sign.GetProperty("statusCode").GetInt32(), signed.Status));
            var crypto = _host.Db.Provider.GetRequiredService<IIxdeTro>();
            // Checks the detached PKCS#7 signature in SignFile against the stored XML bytes;
            // Single proves that it holds exactly one signer.
            var signers = crypto.VerifySign.Pkcs7.VerifyDetached(new System.IO.MemoryStream(signed.FileXml), new System.IO.MemoryStream(signed.SignFile), null).Signers;
            Assert.AreEqual("Иванов", signers.Single().SignerCert.Surname);
            Assert.AreEqual(200, send.GetProperty("statusCode").GetInt32());
            var (sentId, department, sender) = _sender.Sent.Single();
            // The department is Center, not the Fns of the row, and the sender is box1, which
            // holds the certificate, although the PoA itself sits in box2.
            Assert.AreEqual((id.ToString(), DepartmentsType.Center, "box1", "Иванов Иван Иванович", false),
                (sentId, department, sender.BoxName, sender.SignerOfContainer.GetFullName(), sender.NeedIncludeOnDov));
            // df-1 from HostSender is written back as the PoA's DocFlowId.
            Assert.AreEqual((PoAStatus.Sent, "df-1"), (sent.Status, sent.DocFlowId));
            Assert.AreEqual(new[] { 200, 200, 500 }, changes.Select(q => q.GetProperty("statusCode").GetInt32()).ToArray());
            Assert.AreEqual(PoAStatus.ConfirmedInFfms, (await Stored(id)).Status);
        }

        [Test]
        public async Task SignWithoutTheSignersCertificateIsRecordedForExtendedInfo()
        {
            _store.Remove("signer");
            // WAIT_REP_SIGN gives sign a PoA to work on, so the failure comes from the missing
            // certificate.
            var poa = await Add(PoAStatus.WAIT_REP_SIGN);

            var answer = await Dispatch("/sign?id=" + poa.Id);
            var info = await Dispatch("/extendedInfo?id=" + poa.Id);

            // A failed sign answers 500 with a header and an errorText, and it moves the PoA to
            // ErrorOnSend.
            Assert.AreEqual(500, answer.GetProperty("statusCode").GetInt32());
            Assert.AreEqual("Не можем подписать доверенность", answer.GetProperty("result").GetProperty("header").GetString());
            var text = answer.GetProperty("result").GetProperty("errorText").GetString();
            StringAssert.StartsWith("Вставьте токен или установите сертификат", text);
            Assert.AreEqual(PoAStatus.ErrorOnSend, (await Stored(poa.Id)).Status);
            // extendedInfo returns the same text as the failed sign answer, so that text is kept
            // with the PoA.
            Assert.AreEqual(text, info.GetProperty("result").GetProperty("extendedInfo").GetString());
        }

        [Test]
        public async Task GenerateEditorUrlPutsThePoAIntoTheOnlineServiceAndLinksToItsEditor()
        {
            // UploadServiceGeneratedDocument is the status createBasedOn leaves a PoA in.
            var poa = await Add(PoAStatus.UploadServiceGeneratedDocument);

            var answer = await Dispatch("/generateEditorUrl?id=" + poa.Id);

            var link = answer.GetProperty("result").GetProperty("scriptUrl").GetString();
            // The route stores the online service's id of the uploaded copy in IdOs.
            var idOs = (await Stored(poa.Id)).IdOs;
            Assert.IsNotNull(idOs);
            // Redirects are not followed and no proxy is used, so the link's first response is
            // inspected as it arrives.
            using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseProxy = false });
            using var editor = await client.GetAsync(link);
            Assert.AreEqual(HttpStatusCode.Redirect, editor.StatusCode);
            // The link answers with a redirect to /document/{IdOs}, which ties it to the copy
            // uploaded for this PoA.
            Assert.AreEqual("/document/" + idOs, editor.Headers.Location.ToString());
        }
        [Test]
        public async Task GenerateEditorUrlWithTheOnlineServiceUnreachableGivesThePingError()
        {
            var poa = await Add(PoAStatus.UploadServiceGeneratedDocument);
            ((WebAppConfig)_host.Get<IWebAppConfig>()).OsIntegrationSettings = new OsIntegrationSettings
                { ApiServiceUrl = "http://127.0.0.1:1/", RedirectServiceUrl = "http://127.0.0.1:1" };

            // The settings object is replaced in place after the host is built, so this call pings
            // port 1 on the loopback address, where the connection fails.
            var answer = await Dispatch("/generateEditorUrl?id=" + poa.Id);

            // An unreachable service answers 400, unlike the 500 of the other failures, and the
            // text names the address and the connection failure.
            Assert.AreEqual(400, answer.GetProperty("statusCode").GetInt32());
            var text = answer.GetProperty("result").GetProperty("errorText").GetString();
            StringAssert.StartsWith("При попытке открытия на редактирование, не удалось проверить доступность адреса http://127.0.0.1:1/", text);
            StringAssert.Contains("При проверке адреса не удалось установить соединение! -->", text);
            // Nothing was uploaded, so IdOs stays null.
            Assert.IsNull((await Stored(poa.Id)).IdOs);
        }
        [Test]
        public async Task SendRefusesAPoANotReadyToSend()
        {
            var poa = await Add(PoAStatus.Created);

            var answer = await Dispatch("/send?id=" + poa.Id);

            Assert.AreEqual(500, answer.GetProperty("statusCode").GetInt32());
            // The text joins the route's prefix to a message that names the PoA's id and the
            // status it lacks.
            Assert.AreEqual($"При попытке отправки произошла ошибка. Текст ошибки:\nДоверенность с id {poa.Id} не имеет статуса 'Ожидает отправки'!",
                answer.GetProperty("result").GetProperty("errorText").GetString());
            Assert.IsEmpty(_sender.Sent);
            // The refused send sets OnSendError, a different status from the ErrorOnSend that a
            // failed sign leaves.
            Assert.AreEqual(PoAStatus.OnSendError, (await Stored(poa.Id)).Status);
        }

        [Test]
        public async Task SendWithoutTheSignersCertificateFindsNoSender()
        {
            _store.Remove("signer");
            // The PoA is already ReadyToSend, so the failure comes from finding the sender rather
            // than from the status check.
            var poa = await Add(PoAStatus.ReadyToSend);

            var answer = await Dispatch("/send?id=" + poa.Id);

            Assert.AreEqual(500, answer.GetProperty("statusCode").GetInt32());
            // The answer gives only a generic header and text, while the detailed reason goes into
            // the stored ErrorText.
            Assert.AreEqual(("Не можем отправить доверенность в ФНС", "Пожалуйста, обратитесь в техподдержку"),
                (answer.GetProperty("result").GetProperty("header").GetString(), answer.GetProperty("result").GetProperty("errorText").GetString()));
            Assert.IsEmpty(_sender.Sent);
            StringAssert.StartsWith("Для документа " + poa.Id + " не удалось определить отправителя", (await Stored(poa.Id)).ErrorText);
        }

        [Test]
        public void OnDov502OfAnEntrepreneurWithoutCodesReadsBackItsOgrnip()
        {
            // No route is involved here: the format provider writes one document and reads it back
            // directly.
            var provider = _host.Get<IFormatProviderFactory>().LoadProvider(FormatVersion.OnDov502);
            // From is a natural person with an OGRNIP and no KPP, and no trust-degree codes are
            // given.
            var xml = provider.GetDocInfo(new PoADocInfo
            {
                Number = "ON-5", BeginDate = new DateTime(2024, 1, 10), ExpireDate = DateTime.Today.AddYears(1), CodeIFns = "7701",
                From = new TrustedPartDescription
                {
                    OrgType = OrgType.NaturalPerson, OrgInn = "770100000011",
                    ResponsiblePerson = new TrustedResponsiblePerson { LastName = "Иванов", Name = "Иван", Inn = "770100000011", OgrnIp = "304770000000011" }
                },
                To = new TrustedPartDescription
                {
                    OrgType = OrgType.LegalPerson, OrgInn = "7702000002", OrgKpp = "770201001", OrgName = "ООО Представитель", Ogrn = "1027700000002",
                    ResponsiblePerson = new TrustedResponsiblePerson { LastName = "Петров", Name = "Пётр", Inn = "770200000022" }
                }
            }).GetBytesFromStream();

            var info = provider.GetDocInfoFromFormat(xml);

            // The OGRNIP comes back in Ogrn, OrgKpp stays null, and CodesOfDegree is null rather
            // than an empty list.
            Assert.AreEqual(("304770000000011", (string)null), (info.From.Ogrn, info.From.OrgKpp));
            Assert.IsNull(info.TrustDegree.CodesOfDegree);
        }
    }
}
