/*
 * Runs the whole module system against a shared Firebird database. Each test builds the app,
 * starts Run on a long-running task, sends one message to a topic and waits for the result topic.
 * Because the database is shared, SetUp records the highest cid of each table touched and TearDown
 * deletes only newer rows. TearDown does this after cancelling Run and checking that no session
 * folder is left in tmp. The tests cover an incoming notice passing unpack, crypto, doc-flow and
 * storage, a build request that returns a zip container, and a broken container that ends as an
 * error result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Common.Interfaces.Support;
using CommonModule.Interfaces.Config;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using FileProvider.Interfaces;
using FirebirdSql.Data.FirebirdClient;
using Helper.Static.Serialization;
using MessageBroker.Interfaces;
using MessageBroker.Messages;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.PackageDesc.Input;
using MessageBroker.Messages.Dto.PackageDesc.Input.Crypto;
using MessageBroker.Messages.Dto.TransInfo;
using MessageBroker.Messages.Dto.TransInfo.Result;
using NUnit.Framework;
using Topics = MessageBroker.Interfaces.Config.TopicsName;

namespace ModuleSystem.Tests
{
    /// <summary>
    /// The module system as its host runs it: 119's own Build over the Firebird server that .ci/run starts, Run on
    /// a thread of its own, messages in and out through the broker that Build registers.
    /// </summary>
    public class ManagedAppTests
    {
        /// <summary>
        /// Used both as the recipient id in the description and as the key of the crypto actor data
        /// and rnsRegNum entry.
        /// </summary>
        private const string Rns = "1234567890";
        /// <summary>
        /// Upper bound for waiting on a result and on Run to stop, so a hang fails the test instead
        /// of blocking.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Tables whose new rows TearDown removes.
        /// </summary>
        private static readonly string[] Tables = { "documents", "doc_flow_transactions", "fss" };
        private string _root;
        /// <summary>
        /// Fresh doc-flow id per test, used to find this test's rows in the shared tables.
        /// </summary>
        private string _flowId;
        /// <summary>
        /// Highest cid per table before the test; rows with a larger cid are deleted afterwards.
        /// </summary>
        private Dictionary<string, int> _lastCids;
        private IFileProvider _files;
        private IMessageBroker _broker;
        private CancellationTokenSource _cts;
        private Task _run;
        /// <summary>
        /// Started in SetUp, before any message is sent, so it is already receiving when the result
        /// arrives.
        /// </summary>
        private Task<string> _onResult;

        [SetUp]
        public void Start()
        {
            _root = Path.Combine(Path.GetTempPath(), "managedapp-" + Guid.NewGuid());
            _flowId = Guid.NewGuid().ToString();
            // COALESCE makes an empty table give 0 instead of null before the cast to int.
            _lastCids = Tables.ToDictionary(t => t, t => (int)Query($"SELECT COALESCE(MAX(\"cid\"), 0) FROM \"{t}\"", null).Single()[0]);
            var builder = new ManagedApp.AppBuilder(new TestAppSettings
            {
                PathToRootRefDir = TestContext.CurrentContext.TestDirectory, TempFileFolder = Path.Combine(_root, "tmp"),
                LocalStorageFolder = Path.Combine(_root, "storage"), ConnectionString = TestAppSettings.FirebirdConnectionString
            });
            // The file provider and broker are resolved from builder.Services after Build, so they
            // are the ones the running app uses.
            var app = builder.Build();
            _files = builder.Services.Resolve<IFileProvider>();
            _broker = builder.Services.Resolve<IMessageBroker>();
            // Receive blocks, so it runs on a long-running task; only the first message on the
            // result topic is read.
            _onResult = Task.Factory.StartNew(() => _broker.Receive(Topics.ResultTopicName), TaskCreationOptions.LongRunning);
            _cts = new CancellationTokenSource();
            // Run keeps going until TearDown cancels the token.
            _run = Task.Factory.StartNew(() => app.Run(_cts.Token), TaskCreationOptions.LongRunning);
        }

        [TearDown]
        public void Stop()
        {
            _cts.Cancel();
            // Run must return within Timeout after cancellation.
            Assert.IsTrue(_run.Wait(Timeout), "the module system did not stop");
            _cts.Dispose();
            // Every session folder made under tmp must be gone once Run has stopped.
            Assert.IsEmpty(Directory.GetDirectories(Path.Combine(_root, "tmp")), "session folder left behind");
            Directory.Delete(_root, true);
            // Deletes only rows newer than those seen in SetUp, so earlier data in the shared
            // database stays.
            foreach (var table in Tables)
                Query($"DELETE FROM \"{table}\" WHERE \"cid\" > @p", _lastCids[table]);
        }

        [Test]
        public void IncomingFssNoticeIsUnpackedCheckedStoredAndReturned()
        {
            // The container holds a description with this test's flow id and one document file,
            // d1.bin.
            Send(Topics.UnpackTopicName, Incoming(Container(Description())));

            var result = Result().JsonDeserialize<TransInfo>();
            // The history lists the topics in the order the message passed through them.
            CollectionAssert.AreEqual(new[] { Topics.UnpackTopicName, Topics.CryptoTopicName, Topics.DocFlowBuilder, Topics.StorageTopicName },
                result.HistoryOfOperation.OperationHistory);
            Assert.AreEqual(0, result.TransResult.ErrorCode);
            Assert.AreEqual("ИзвещениеОПрочтении", result.PackageDesc.PackageDocs.Single().DocType.Type);

            var stored = Query("SELECT \"doc_flow_type\", \"trans_type\", \"dep_type\" FROM \"doc_flow_transactions\" WHERE \"doc_flow_id\" = @p", _flowId);
            // The codes 07 and 01 from the description are stored as the integers 7 and 1, with
            // the department as "Fss".
            CollectionAssert.AreEqual(new object[] { 7, 1, "Fss" }, stored.Single());
            CollectionAssert.AreEqual(new object[] { 7, "NotifyFss" },
                Query("SELECT \"circuit\", \"typedoc\" FROM \"fss\" WHERE \"xmid\" = @p", _flowId).Single());
            Assert.IsNotEmpty(Query("SELECT \"cid\" FROM \"documents\" WHERE \"uuid\" = @p",
                result.InputContainerInfo.ContainerSavedInfo.InternalDocId.ToString()));
        }

        [Test]
        public void SubNoticeBuildRequestComesBackAsAPackedContainer()
        {
            // The form is stored first so the build request can refer to it through its content
            // info.
            var form = new Content { InternalDocId = Guid.NewGuid(), FileExtention = ".xml", OriginalFileName = "form.xml" };
            _files.SaveDocToStorage(form, new MemoryStream(Encoding.UTF8.GetBytes("<form>подписка</form>")));

            // Doc flow type 6 and transaction type 1; the rnsRegNum input and the actor data both
            // use the same Rns.
            Send(Topics.TransBuilderTopicName, new TransBuildInfo
            {
                StrategyName = StrategyNameConfig.OutTransWithShowUser,
                DepartmentName = DepartmentType.Fss,
                DocFlowId = _flowId,
                DocflowType = 6,
                TransTypeForCreate = 1,
                DocsTypeForCreate = new List<DocsTypeForCreate>
                {
                    new DocsTypeForCreate { DocType = (int)SubNotifyFssDocType.SubNotifyElnDoc, SourceContentInfo = form }
                },
                InputSupportInfo = new Dictionary<string, List<string>> { { "rnsRegNum", new List<string> { Rns } } },
                InputTransInfo = new InputTransInfo
                {
                    CryptoInfo = new CryptoData { DataAboutActor = new Dictionary<string, string> { { Rns, "AB12" } } }
                }
            });

            var result = Result().JsonDeserialize<TransBuildResult>();
            Assert.AreEqual((_flowId, 6, 1), (result.DocFlowId, result.DocFlowType, result.TranType));
            // The container name ends with "_<doc flow type>_<transaction type>.zip", here
            // "_6_1.zip".
            StringAssert.EndsWith("_6_1.zip", result.NameOfContainer);
            using (var zip = new ZipArchive(_files.GetDocStream(result.ResPackage)))
                CollectionAssert.Contains(zip.Entries.Select(e => e.Name), "packageDescription.xml");

            CollectionAssert.AreEqual(new object[] { 6, 1 },
                Query("SELECT \"doc_flow_type\", \"trans_type\" FROM \"doc_flow_transactions\" WHERE \"doc_flow_id\" = @p", _flowId).Single());
            CollectionAssert.AreEqual(new object[] { 6 }, Query("SELECT \"circuit\" FROM \"fss\" WHERE \"xmid\" = @p", _flowId).Single());
        }

        [Test]
        public void BrokenContainerComesBackAsTheErrorHandlersResult()
        {
            // With no description the unpack step fails, and the error message names
            // packageDescription.xml.
            Send(Topics.UnpackTopicName, Incoming(Container(null)));

            var result = Result().JsonDeserialize<TransResult>();
            Assert.AreEqual(1, result.ErrorCode);
            StringAssert.StartsWith("Ошибка в модуле " + Topics.UnpackTopicName + ":\n", result.Message);
            StringAssert.Contains("packageDescription.xml", result.Message);
            // No doc-flow row is written for this flow id when unpacking fails.
            CollectionAssert.IsEmpty(Query("SELECT \"cid\" FROM \"doc_flow_transactions\" WHERE \"doc_flow_id\" = @p", _flowId));
        }

        private void Send<T>(string topic, T msg) where T : MessageBase<T> => MessageBrokerTests.SendWhenSubscribed(_broker, topic, msg);

        /// <summary>
        /// Waits up to Timeout for the one message the receiver task took from the result topic.
        /// </summary>
        private string Result()
        {
            Assert.IsTrue(_onResult.Wait(Timeout), "nothing reached the result topic");
            return _onResult.Result;
        }

        /// <summary>
        /// Incoming FSS transaction that points at an already stored container.
        /// </summary>
        private static TransInfo Incoming(IContentInfo container) => new TransInfo
        {
            StrategyName = StrategyNameConfig.InputTransWithShowUser,
            InputContainerInfo = new InputContainerInfo
            {
                DepartamentName = DepartmentType.Fss, NameOfContainer = "in.zip", ContainerSavedInfo = container
            }
        };

        private string Description() =>
            "<?xml version=\"1.0\" encoding=\"windows-1251\"?><пакет версияФормата=\"ФСС:1.0\" типДокументооборота=\"NotifyFss\" " +
            "кодТипаДокументооборота=\"07\" типТранзакции=\"Notify\" кодТипаТранзакции=\"01\" " +
            $"идентификаторДокументооборота=\"{_flowId}\"><отправитель типСубъекта=\"оператор\" идентификаторСубъекта=\"fss\"/>" +
            $"<получатель типСубъекта=\"абонент\" идентификаторСубъекта=\"tax.{Rns}\"/>" +
            "<документ идентификаторДокумента=\"d1.bin\" типДокумента=\"ИзвещениеОПрочтении\" кодТипаДокумента=\"03\" " +
            "типСодержимого=\"xml\" сжат=\"false\" зашифрован=\"false\"><содержимое имяФайла=\"d1.bin\"/></документ></пакет>";

        /// <summary>
        /// Stores a container with the given description and one file, d1.bin, holding a single
        /// byte.
        /// </summary>
        private Content Container(string description) => _files.SaveContainer(description, ("d1.bin", new byte[] { 1 }));

        private static List<object[]> Query(string sql, object parameter)
        {
            var rows = new List<object[]>();
            using (var connection = new FbConnection(TestAppSettings.FirebirdConnectionString))
            using (var command = new FbCommand(sql, connection))
            {
                connection.Open();
                if (parameter != null) command.Parameters.Add(new FbParameter("@p", parameter));
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
            }
            return rows;
        }
    }
}
