/*
 * Each test gets a fresh TestDatabases host whose services come from Register, and the config
 * callback keeps that host's WebAppConfig in _config so tests can change it. One test builds a
 * separate collection with only the EDO handler, converter and remover extensions, and checks that
 * each of its registrations resolves from the host's scope. The other tests resolve single
 * services from the host: the work calendar, the converter factory and its Cyrovel converter. Each
 * test has its own temp root under the system temp path, and TearDown deletes it after the
 * databases are disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Common.MkHandler;
using Common.ProgressEdo;
using Config;
using Config.Parts;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using DocumentSenderService.Interfaces;
using EdoConverter;
using EdoConverter.Converters;
using EdoConverter.Interfaces;
using EdoHandler;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.SupportServices;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using FileProvider.FileSystem;
using IxdeTro;
using IxdeTro.Interface.Base;
using Microsoft.Extensions.DependencyInjection;
using MK;
using MK.Interface;
using NUnit.Framework;
using SenderIdentification.Interfaces.Models;
using StreamProvider.NetImpl;
using TempFldOperator.Di;
using TempFldOperator.Interfaces.Settings.Impl;
using Departments = ZalneTro.Departments;

namespace WebModule.Tests
{
    /// <summary>
    /// The document engine (110) and the EDO converter (056) registered as 082's DiExtensions registers them, over
    /// the web module's databases on the PostgreSQL stand-in, with the services that the host hands in.
    /// </summary>
    public class EdoHandlerServicesTests
    {
        private string _root;
        private WebAppConfig _config;
        private TestDatabases _db;

        /// <summary>
        /// Registers the code-page provider once for the fixture, so encodings outside .NET's
        /// built-in set can be obtained by the resolved services.
        /// </summary>
        [OneTimeSetUp]
        public void RegisterCodePages() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        [SetUp]
        public void SetUp()
        {
            // A new Guid in the name keeps repeated or parallel runs apart; the folder is not
            // created here, so TearDown only deletes it if a test made it.
            _root = Path.Combine(Path.GetTempPath(), "edohandler-" + Guid.NewGuid());
            _db = new TestDatabases(Register, config =>
            {
                // Reference files are read from the test output directory unless a test points
                // this elsewhere, as the calendar test does.
                config.FoldersSettings = new FolderSettings { PathToRootRefDir = TestContext.CurrentContext.TestDirectory };
                _config = config;
            });
        }

        [TearDown]
        public void TearDown()
        {
            // The databases are disposed first, and then the temp root is removed recursively.
            _db.Dispose();
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        /// <summary>
        /// Adds the three extensions under test, plus what the host supplies: the MK proxy over
        /// _config, a desktop MK provider, the crypto engine from a factory given nulls, a temp
        /// folder under _root, stream and file providers, the test's document sender and the FSS
        /// certificate cache.
        /// </summary>
        private void Register(IServiceCollection services) => services
            .AddEdoHandler()
            .AddEdoConverterServices()
            .AddEdoRemoverServices()
            .AddMkProxy(_config)
            .AddSingleton<IMkProvider, MkOnlineTests.NoDesktopMk>()
            .AddSingleton<IIxdeTro>(IxdeTroFactory.Create(null, null, null))
            .AddTempFldOperator(new TempFldSettings { TempFolderPath = Path.Combine(_root, "Temp") })
            .AddStreamNetProvider().AddFileProvider().AddMkHandler().AddProgressEdoFactory()
            .AddSingleton<IDocumentSenderService, HostDocumentSender>()
            .AddSingleton<ICertificateCacheService<FssDocFlow>, Fss.Services.CertificateCacheService>();

        [Test]
        public void EveryServiceThatTheEdoHandlerAndConverterRegisterResolvesInAScope()
        {
            // A separate collection with only the three extensions lists what they register;
            // grouping by service type gives the number of registrations per type, so a type
            // registered twice must resolve to two non-null instances.
            var registered = new ServiceCollection().AddEdoHandler().AddEdoConverterServices().AddEdoRemoverServices()
                .GroupBy(q => q.ServiceType).ToList();

            foreach (var service in registered)
            {
                // GetServices returns every implementation of the type, and nulls are left out of
                // the count.
                var resolved = _db.Scope.ServiceProvider.GetServices(service.Key).ToList();
                Assert.AreEqual(service.Count(), resolved.Count(q => q != null), service.Key.FullName);
            }
            // More than 150 distinct service types must be found, so a run that registers nothing
            // cannot pass an empty loop.
            Assert.Greater(registered.Count, 150);
        }

        /// <summary>
        /// The working calendar that dates an FSS requirement's answer is read once its file is there: a call made
        /// before that fails, and the next one counts the file's holiday.
        /// </summary>
        [Test]
        public void WorkingCalendarIsReadOnceItsFileIsThere()
        {
            // The reference root is moved to _root, which does not exist yet, before the calendar
            // is resolved.
            _config.FoldersSettings = new FolderSettings { PathToRootRefDir = _root };
            var calendar = _db.Get<IWorkCalendar>();
            var friday = new DateTime(2026, 12, 11);

            // With no calendar file, adding one working day to Friday 11 December 2026 throws an
            // IOException.
            Assert.Catch<IOException>(() => calendar.AddWorkingDays(friday, 1));
            Directory.CreateDirectory(_root);
            File.WriteAllText(Path.Combine(_root, "WorkCalendar.json"), "{\"Holidays\": [\"2026-12-14\"]}");

            // The same calendar instance reads the file on this call: Saturday 12 and Sunday 13
            // are skipped, and Monday 14 is listed as a holiday, so the answer is Tuesday 15.
            Assert.AreEqual(new DateTime(2026, 12, 15), calendar.AddWorkingDays(friday, 1));
        }

        [Test]
        public void ConverterFactoryGivesTheCyrovelAndFssConverters()
        {
            var factory = _db.Get<IConverterFactory>();

            // The factory gives a converter type for each department: Cyrovel gives
            // CyrovelConverter and Fss gives FssConverter.
            Assert.IsInstanceOf<CyrovelConverter>(factory.GetConverter(Departments.DepartmentType.Cyrovel));
            Assert.IsInstanceOf<FssConverter>(factory.GetConverter(Departments.DepartmentType.Fss));
        }

        [Test]
        public async Task CyrovelConverterOverAnEmptyMainDatabaseReportsNothingLeftToConvert()
        {
            var converter = _db.Get<IConverterFactory>().GetConverter(Departments.DepartmentType.Cyrovel);

            // With no rows in the main database, ConvertAsync returns false.
            Assert.IsFalse(await converter.ConvertAsync());
        }

        /// <summary>
        /// The operator's transport that the host hands in; it keeps what it is given.
        /// </summary>
        internal sealed class HostDocumentSender : IDocumentSenderService
        {
            /// <summary>
            /// Each FSS response is stored as a tuple of container path, headers and box name, in
            /// the order the responses were sent.
            /// </summary>
            public List<(string Container, string Headers, string Box)> Sent { get; } = new();

            /// <summary>
            /// Only FSS responses are expected here; a call to this method throws
            /// NotSupportedException.
            /// </summary>
            public string SendDocumentGetDocFlowId(string idElectronPoa, DepartmentsType department, IInfoForSend senderOrgInfo) =>
                throw new NotSupportedException();

            public void SendFssResponse(string containerPath, string headers, string boxname) => Sent.Add((containerPath, headers, boxname));
        }
    }
}
