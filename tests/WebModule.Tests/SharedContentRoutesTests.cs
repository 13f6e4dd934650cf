using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Common.Interfaces.Models.DocFlowTrans;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Helper.Static.Common.Serialization;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using Router.Fss.Controllers;
using TempFldOperator.Interfaces;

namespace WebModule.Tests
{
    /// <summary>
    /// The content routes of 025's bases over FSS's services (145) and the shared layer (089, 134): the page pre-loads
    /// a stored transaction's document or a certificate through the in-process router, then downloads it from the
    /// module's HTTP service (AddAspNetService) by the link that the pre-load gave.
    /// </summary>
    public class SharedContentRoutesTests
    {
        private const string RequestId = "0f8e2c4a6b1d4e3f9a7c5b3d1e2f4a6b";

        private SharedLayerHost _host;
        private HttpClient _http;

        [SetUp]
        public async Task SetUp()
        {
            _host = new SharedLayerHost(true);
            await _host.Host.StartAsync();
            _http = new HttpClient { BaseAddress = _host.BaseAddress };
        }

        [TearDown]
        public async Task TearDown()
        {
            _http.Dispose();
            await _host.DisposeAsync();
        }

        /// <summary>
        /// An FSS flow of the main economic activity confirmation (or of the given type) with its request transaction,
        /// whose container (message msg-1) holds the signed request.
        /// </summary>
        private async Task<long> StoreRequestTransaction(string docFlowType = "ПОВЭД", string type = "ЗапросПОВЭД")
        {
            using var scope = _host.Host.Services.CreateScope();
            var docFlow = await _host.Get<IDocFlowsRepo<FssDocFlow>>(scope).InsertAsync(new FssDocFlow { DocFlowId = "df-1", BoxName = "box1", SendDate = DateTime.Now });
            var info = new DocFlowTransInfo { TransactionInfo = new TransactionInfo { MainDocumentInfo = new DocumentInfo { IdIntoContainer = RequestId, FileName = "request.xml" } } };
            var transaction = await _host.Get<ITransactionsRepo<FssDocFlow, FssTransInfo>>(scope).InsertAsync(
                new FssTransInfo { DocFlowId = docFlow.Id, MessageId = "msg-1", TransCode = 1, TransCommonInfo = JsonSerializerHelper.JsonSerialize(info) });
            var container = (MemoryStream)new ContainerLoadTests.ContainerBuilder("пакет", "ФСС:1.0", docFlowType, type)
                .Doc("описание", "desc.bin", "<описание/>")
                .Doc(type, "request.bin", "<запрос>1</запрос>", signature: "request.sig", id: RequestId)
                .Build();
            await _host.Get<IEmailFilesRepo>(scope).InsertAsync(new EmailFile { EmailId = "msg-1", FileName = "fss.zip", Content = container.ToArray() });
            return transaction.Id;
        }

        [Test]
        public async Task PreLoadedDocumentIsDownloadedByItsLink()
        {
            var transId = await StoreRequestTransaction();

            var answer = await _host.Dispatch($"api/fss/preLoadContent?transId={transId}&idIntoContainer={RequestId}");

            Assert.AreEqual(200, answer.GetProperty("statusCode").GetInt32());
            var result = answer.GetProperty("result");
            Assert.AreEqual("request.xml", result.GetProperty("fileName").GetString());
            var link = result.GetProperty("loadedUrlPart").GetString();
            Assert.AreEqual($"api/fss/content/msg-1/{RequestId}", link);
            Assert.AreEqual("<запрос>1</запрос>", Encoding.UTF8.GetString(await _http.GetByteArrayAsync(link)));
        }

        /// <summary>
        /// The host's mail tables hold a container as the input handler left it, decrypted: a 4-FSS report, whose document
        /// the fund's regulation encrypts, is read by its flags and its document downloaded.
        /// </summary>
        [Test]
        public async Task DecryptedReportOfTheMailTablesIsDownloadedByItsLink()
        {
            var transId = await StoreRequestTransaction("отчетФСС", "отчет");

            var answer = await _host.Dispatch($"api/fss/preLoadContent?transId={transId}&idIntoContainer={RequestId}");

            var link = answer.GetProperty("result").GetProperty("loadedUrlPart").GetString();
            Assert.AreEqual("<запрос>1</запрос>", Encoding.UTF8.GetString(await _http.GetByteArrayAsync(link)));
        }

        [Test]
        public async Task CertificateIsServedFromTheSessionFolderOnly()
        {
            using (var scope = _host.Host.Services.CreateScope())
            {
                await _host.Get<ICertRepo>(scope).InsertAsync(new Cert { Thumb = "ab12", Content = Encoding.ASCII.GetBytes("certificate") });
            }
            var session = _host.Host.Services.GetRequiredService<ITempFldOperator>().CurrentSessionTempFolder;
            // A file outside the session folder, reachable from it by "..", and the folder that a path through
            // "cer_.." needs on this file system.
            await File.WriteAllTextAsync(Path.Combine(session, "..", "secret.der"), "secret");
            Directory.CreateDirectory(Path.Combine(session, "cer_.."));

            var answer = await _host.Dispatch("api/fss/preLoadCert?certId=ab12");

            Assert.AreEqual("api/fss/cert/ab12", answer.GetProperty("result").GetProperty("loadedUrlPart").GetString());
            Assert.AreEqual("certificate", await _http.GetStringAsync("api/fss/cert/ab12"));
            // A route segment holds no "/" on this system, so the id that leads out of the folder goes to the action
            // as MVC would hand it over from a route that holds one.
            using var request = _host.Host.Services.CreateScope();
            var controller = ActivatorUtilities.CreateInstance<ContentLoadingController>(request.ServiceProvider);
            Assert.Throws<FileNotFoundException>(() => controller.LoadCert("../../../secret"));
        }

        [Test]
        public async Task WithoutTheServiceNothingListensWhileRoutesAnswer()
        {
            await using var host = new SharedLayerHost(false);
            await host.Host.StartAsync();

            var answer = await host.Dispatch("api/fss/notesCount?idDocFlow=7");

            Assert.AreEqual(200, answer.GetProperty("statusCode").GetInt32());
            Assert.AreEqual(0, answer.GetProperty("result").GetProperty("count").GetInt32());
            using var client = new TcpClient();
            Assert.ThrowsAsync<SocketException>(() => client.ConnectAsync(IPAddress.Loopback, host.Config.AspNetServiceSettings.Port));
        }
    }
}
