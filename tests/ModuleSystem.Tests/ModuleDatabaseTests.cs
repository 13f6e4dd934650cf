/*
 * Exercises the Firebird-backed storage, file provider and document-flow builder against a real
 * database. Each test gets a new flow id and temp folder and writes through the modules'
 * registrations. It reads back through a second container, so the values come from the database.
 * The flow id is also the document uuid and the fss xmid, so TearDown deletes only this test's
 * rows from the three tables. Transactions come from Trans with doc-flow type 6 and a chosen
 * transaction type. The FSS history's per-transaction states are read from its JSON TransStatus.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Interfaces.Enums;
using CommonModule.Reglament.CalcDesc;
using DbAbstr.Firebird;
using DbAbstr.Interfaces;
using DbAbstr.Interfaces.TblDecl;
using DepInj.Interfaces;
using DocFlowBuilder;
using DocFlowBuilder.Interfaces;
using FileProvider.DataBases.Firebird;
using FileProvider.Interfaces;
using FirebirdSql.Data.FirebirdClient;
using Helper.Static.Serialization;
using MessageBroker.Messages;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc;
using MessageBroker.Messages.Dto.PackageDesc.Common;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.TransInfo;
using NUnit.Framework;
using Storage.Firebird;
using Storage.Interfaces.Base;

namespace ModuleSystem.Tests
{
    /// <summary>
    /// The module system's database on the Firebird server that .ci/run starts; TX_FB_DATABASE holds its connection
    /// string.
    /// </summary>
    public class ModuleDatabaseTests
    {
        /// <summary>
        /// The temp root for this test; its storage subfolder holds the file provider's file
        /// copies.
        /// </summary>
        private string _root;
        private string _flowId;
        private IServiceCollection _services;

        /// <summary>
        /// Runs once per fixture, before SetUp builds the first container.
        /// </summary>
        [OneTimeSetUp]
        public void PointConfigAtModuleSystemConfig()
        {
            // As ManagedApp's LoadConfig does with the root folder's ModuleSystem.config.
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", Path.Combine(TestContext.CurrentContext.TestDirectory, "ModuleSystem.config"));
        }

        [SetUp]
        public void SetUp()
        {
            // A fresh folder and flow id for each test keep the tests apart; the id is parsed as a
            // Guid where a document id is needed.
            _root = Path.Combine(Path.GetTempPath(), "moduledb-" + Guid.NewGuid());
            _flowId = Guid.NewGuid().ToString();
            _services = Services(Path.Combine(_root, "storage"));
        }

        [TearDown]
        public void TearDown()
        {
            // The folder goes first, then every row keyed by this test's flow id, bound as the @id
            // parameter.
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
            using (var connection = new FbConnection(TestAppSettings.FirebirdConnectionString))
            {
                connection.Open();
                Execute(connection, "DELETE FROM \"doc_flow_transactions\" WHERE \"doc_flow_id\" = @id", _flowId);
                Execute(connection, "DELETE FROM \"fss\" WHERE \"xmid\" = @id", _flowId);
                Execute(connection, "DELETE FROM \"documents\" WHERE \"uuid\" = @id", _flowId);
            }
        }

        [Test]
        public void TransactionInfoStoredByStorageIsReadBack()
        {
            // Transaction type 2 in state Succes, stored under doc-flow type 6 and message id
            // msg-2.
            var trans = Trans(2, TransactionState.Succes);

            _services.Resolve<IStorage>().SaveDocTransInfToStorage(trans);

            // Looking up by flow id alone must give exactly one row; the tuple compares
            // department, message id, doc-flow type, transaction type and state as an int.
            var row = FreshDb().GetDocFlowTranOperator.GetByParam(_flowId).Single();
            Assert.AreEqual(("Fss", "msg-2", 6, 2, (int)TransactionState.Succes),
                (row.DepType, row.MsgId, row.DocFlowType, row.TransType, row.TransStatus));
            // MetaInfo holds the whole TransInfo as JSON.
            Assert.AreEqual("msg-2", row.MetaInfo.JsonDeserialize<TransInfo>().InputContainerInfo.MsgId);
            // The three-key lookup must reach the same row, which is checked by Cid.
            Assert.AreEqual(row.Cid, FreshDb().GetDocFlowTranOperator.GetByParam(_flowId, 6, 2).Cid);
        }

        [Test]
        public void IncompleteTransactionIsRefusedAndNothingStored()
        {
            var trans = Trans(2, TransactionState.Succes);
            // Without a transaction type the save must throw exactly Exception (Assert.Throws
            // accepts no subclass), and no row may remain afterwards.
            trans.PackageDesc.TransactionType = null;

            Assert.Throws<Exception>(() => _services.Resolve<IStorage>().SaveDocTransInfToStorage(trans));

            CollectionAssert.IsEmpty(FreshDb().GetDocFlowTranOperator.GetByParam(_flowId));
        }

        [Test]
        public void DocumentStoredInDatabaseIsReadBackWhenTheFileCopyIsGone()
        {
            // The document id is the flow id, so TearDown's delete on documents also covers this
            // row.
            var doc = new Content { InternalDocId = Guid.Parse(_flowId), FileExtention = ".xml" };
            // The bytes include 0 and 255, so a change in the round trip would show.
            var data = new byte[] { 1, 2, 3, 0, 255, 42 };
            var provider = _services.Resolve<IFileProvider>();
            Assert.IsFalse(provider.CheckThatExist(doc));

            provider.SaveDocToStorage(doc, new MemoryStream(data));
            // Deleting the file copy leaves ReadBytes only the database copy to read.
            File.Delete(Path.Combine(_root, "storage", _flowId));

            var stored = FreshDb().GetContentStorageOperator.GetContentFromStore(_flowId).Content;
            // 0x1f 0x8b is the gzip header, so the database holds the content compressed while
            // ReadBytes returns the original bytes.
            CollectionAssert.AreEqual(new byte[] { 0x1f, 0x8b }, stored.Take(2), "gzip in the database");
            CollectionAssert.AreEqual(data, provider.ReadBytes(doc));
        }

        [Test]
        public void DocFlowHistoryIsMadeByTheFirstTransactionAndUpdatedByTheNext()
        {
            var builder = _services.Resolve<IDocFlowBuilder>();

            // The first transaction (type 1, WAITING) creates the FSS row: circuit and type come
            // from DocCircType and the RNS comes from the rnsRegNum extra data.
            builder.MakeDocFlowHistory(Trans(1, TransactionState.WAITING));
            var made = Fss();
            Assert.AreEqual((6, "SubNotice", "1234567890"), (made.Circuit, made.Typedoc, made.Rns));
            StringAssert.StartsWith("Подписка страхователя", made.Description);
            Assert.AreEqual(TransactionState.WAITING, State(made, 1));

            // The second transaction must update the same row, with the same Cid, and record state
            // Succes for code 2.
            builder.MakeDocFlowHistory(Trans(2, TransactionState.Succes));
            var updated = Fss();
            Assert.AreEqual(made.Cid, updated.Cid);
            Assert.AreEqual(TransactionState.Succes, State(updated, 2));
        }

        [Test]
        public void TransactionsStoredBeforeTheFirstAreFoldedIntoItsHistory()
        {
            // Transaction 3 is stored before any history exists; building the history from
            // transaction 1 afterwards must still show 3's Succes state.
            _services.Resolve<IStorage>().SaveDocTransInfToStorage(Trans(3, TransactionState.Succes));

            _services.Resolve<IDocFlowBuilder>().MakeDocFlowHistory(Trans(1, TransactionState.WAITING));

            Assert.AreEqual(TransactionState.Succes, State(Fss(), 3));
        }

        /// <summary>
        /// The registrations of the managed app (the common container over the host's settings: the local storage
        /// folder and the database that TX_FB_DATABASE names; 068 RegisterDb, the Firebird file provider) and of the
        /// storage and doc-flow modules (022, 123).
        /// </summary>
        private IServiceCollection Services(string localStorageFolder)
        {
            // LocalStorageFolder differs by caller: SetUp passes root/storage, while FreshDb
            // passes the root itself.
            var services = ModuleServices.Build(_root,
                    new TestAppSettings { LocalStorageFolder = localStorageFolder, ConnectionString = TestAppSettings.FirebirdConnectionString })
                .RegisterDb()
                .AddSingleton<IFileProviderInternal, FileProviderFireBird>("FB")
                .AddSingleton<IStorage, FbStorage>()
                .AddSingleton<IDocFlowBuilder, DocFlowBuilder.DocFlowBuilder>()
                .AddSingleton<IDocFlowDepBuilder, FssDocFlowBuilder>();
            // Registration info is added to the same collection after the module registrations.
            RegAllAboutRegInfo.RegAllInfo(services);
            return services;
        }

        /// <summary>
        /// Operators over a context of their own, so rows are read from the database rather than from the tracker
        /// of the context that wrote them.
        /// </summary>
        private IDbOperation FreshDb() => Services(_root).Resolve<IDbOperation>();

        /// <summary>
        /// Captures the row passed to the callback, or returns null if none is passed.
        /// </summary>
        private IFssData Fss()
        {
            IFssData found = null;
            FreshDb().GetFssStorageOperator.TryFindAndOperateWith(_flowId, row => found = row);
            return found;
        }

        /// <summary>
        /// Single throws unless exactly one state entry has the given transaction code.
        /// </summary>
        private static TransactionState State(IFssData fss, int transCode) =>
            fss.TransStatus.JsonDeserialize<DocFlowStates>().TransStates.Single(s => s.TransCode == transCode).TransactionState;

        /// <summary>
        /// The message id msg- plus the type keeps each transaction's id distinct within the flow;
        /// the package has one document of type 5.
        /// </summary>
        private TransInfo Trans(int transType, TransactionState state) => new TransInfo
        {
            InputContainerInfo = new InputContainerInfo { DepartamentName = DepartmentType.Fss, MsgId = "msg-" + transType },
            PackageDesc = new PackageDesc
            {
                DocFlowId = _flowId,
                DocCircType = new TypeOf { TypeInCode = 6, Type = "SubNotice" },
                TransactionType = new TypeOf { TypeInCode = transType, Type = "t" + transType },
                TransStatus = state,
                PackageDocs = new List<Doc> { new Doc { DocType = new TypeOf { TypeInCode = 5, Type = "ПодпискаУведомлениеЭЛН" } } },
                CommonPackageExtrData = new Dictionary<string, List<string>> { { "rnsRegNum", new List<string> { "1234567890" } } }
            }
        };

        /// <summary>
        /// The flow id is bound as a parameter instead of being spliced into the SQL text.
        /// </summary>
        private static void Execute(FbConnection connection, string sql, string id)
        {
            using (var command = new FbCommand(sql, connection))
            {
                command.Parameters.Add(new FbParameter("@id", id));
                command.ExecuteNonQuery();
            }
        }
    }
}
