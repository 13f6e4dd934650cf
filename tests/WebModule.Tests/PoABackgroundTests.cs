/*
 * Runs the PoA status scanner as a hosted service over the PoA host's databases. Add stores a PoA
 * draft with fixed parties and dates. The test seeds a sent PoA, its ON_DOV copy, an email and an
 * FNS row that share one document-flow id, starts the scanner and polls until the status changes,
 * then stops it and checks the copy the scanner wrote into the PoA table.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.Fns;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Fns;
using Db.Interfaces.PoADb.Repo;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using NUnit.Framework;
using PoA.BackgroundService;
using PoA.Common.BaseTypes.Enums;

namespace WebModule.Tests
{
    public class PoABackgroundTests
    {
        private PoAHost _host;

        [SetUp]
        public void SetUp() => _host = new PoAHost();

        [TearDown]
        public void TearDown() => _host.Dispose();

        /// <summary>
        /// All parties, dates and the box are fixed. Only status, XML and document-flow id vary,
        /// and the stored entity is returned so its Id can be used to look it up.
        /// </summary>
        private async Task<ElectronPoA> Add(PoAStatus status, byte[] xml, string docFlowId = null)
        {
            var poa = new ElectronPoA
            {
                Id = Guid.NewGuid(), Status = status, FileXml = xml, FileName = "draft.xml", Number = "draft", BoxName = "box1",
                DocFlowId = docFlowId, Department = DepartmentsType.Center, DateOfAdd = DateTime.Now,
                BeginDate = new DateTime(2024, 1, 10), ExpireDate = DateTime.Today.AddYears(1),
                PrincipalInn = "7701000001", PrincipalKpp = "770101001", PrincipalName = "ООО Доверитель",
                RepresentativeInn = "7702000002", RepresentativeKpp = "770201001", RepresentativeName = "ООО Представитель"
            };
            await _host.Get<IElectronPoARepo>().InsertAsync(poa);
            return poa;
        }

        /// <summary>
        /// PoADbStatusScanner's run: a sent PoA whose FNS reply carries the protocol [+] is confirmed, and its ON_DOV
        /// copy goes into the PoA table.
        /// </summary>
        [Test]
        public async Task ScannerConfirmsASentPoAFromTheMainDatabase()
        {
            // The PoA in the 501 format and the ON_DOV copy in 502 are linked by IdElectron. The
            // email and the FNS row carrying "[+]" share the document-flow id "df-1".
            var poa = await Add(PoAStatus.Sent, _host.Xml(FormatVersion.OnDovel501), "df-1");
            await _host.Get<IFnsOnDovStorageRepo>().InsertAsync(new FnsOnDovStorage
                { Id = Guid.NewGuid(), IdElectron = poa.Id, FileName = "ON_DOV.xml", FileXml = _host.Xml(FormatVersion.OnDov502) });
            await _host.Get<IEmailsRepo>().InsertAsync(new Emails { Id = "m1", MId = "m1", DocFlowId = "df-1", DocType = 4, DateOf = DateTime.Now });
            await _host.Get<IFnsTableRepo>().InsertAsync(new FnsTable { DocFlowId = "df-1", BoxName = "box1", Protocol = "[+]" });

            // The scanner is picked out of the registered hosted services and started by hand.
            var scanner = _host.Db.Provider.GetServices<IHostedService>().OfType<PoADbStatusScanner>().Single();
            await scanner.StartAsync();
            ElectronPoA updated = null;
            // Polls up to 100 times, 200 ms apart, which is about 20 seconds. Each read uses a new
            // scope, so a new context sees what the scanner saved. If time runs out, the status
            // assert below fails.
            for (var i = 0; i < 100 && updated?.Status != PoAStatus.ConfirmedInFfms; i++)
            {
                await Task.Delay(200);
                using var scope = _host.Db.Provider.CreateScope();
                updated = await scope.ServiceProvider.GetRequiredService<IElectronPoARepo>().SelectFirsOrDefault(poa.Id);
            }
            // Stopped before the asserts, so the scanner is no longer running while the results
            // are checked.
            await scanner.StopAsync();

            Assert.AreEqual(PoAStatus.ConfirmedInFfms, updated.Status);
            using var check = _host.Db.Provider.CreateScope();
            // IdInProxyTable links the confirmed PoA to the copy stored in the PoA table.
            var copy = await check.ServiceProvider.GetRequiredService<IPowerOfAttorneyRepo>().SelectById(updated.IdInProxyTable);
            Assert.AreEqual("7701000001", copy.Inn);
            // The copy is windows-1251 text. Splitting at "?>" drops the XML declaration, and the
            // rest must start with the Документ element.
            StringAssert.StartsWith("<Документ", Encoding.GetEncoding("windows-1251").GetString(copy.FileXml).Split("?>")[1]);
        }
    }
}
