/*
 * Runs the message-error handler over in-memory tables. A notice about a failed FSS flow is linked
 * as a child of one stored transaction, and the flow's common state is set to ERROR. SetUp builds
 * the handler with the module's registrations over MemoryDb and MemoryFiles and seeds one FSS row
 * for Xmid in state INIT. Tests add transactions with StoreTrans and pass in notices made by
 * Notice. When the notice has a description of the failed package, its transaction code picks the
 * parent; without one, the parent the tests expect is out-1, type 1. Row implements the row
 * interfaces through DispatchProxy, so no entity classes are needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Common.Interfaces.Enums;
using Common.Interfaces.Support;
using CommonModule.Reglament.CalcDesc;
using DbAbstr.Interfaces;
using DbAbstr.Interfaces.Exception;
using DbAbstr.Interfaces.TblDecl;
using DbAbstr.Interfaces.TblOpertator;
using DepInj.Interfaces;
using DepInj.Unity;
using FileProvider.Interfaces;
using Helper.Static.Serialization;
using Logger.NLog.DepInj;
using MessageBroker.Messages;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc;
using MessageBroker.Messages.Dto.PackageDesc.Common;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.TransInfo;
using MessageBroker.Messages.Dto.TransInfo.TransRelative;
using MsgErrorHandler;
using MsgErrorHandler.Dep;
using MsgErrorHandler.Dep.Fss;
using MsgErrorHandler.Interfaces;
using MsgErrorHandler.Interfaces.Base;
using MsgErrorHandler.Interfaces.Internal;
using NUnit.Framework;

namespace ModuleSystem.Tests
{
    public class MsgErrorHandlerTests
    {
        /// <summary>
        /// The flow id shared by the FSS row, every stored transaction and every notice.
        /// </summary>
        private const string Xmid = "7f3c-xmid";
        private MemoryDb _db;
        private MemoryFiles _files;
        private IMsgErrorHandler _handler;

        [SetUp]
        public void SetUp()
        {
            // New tables and files for each test keep rows from leaking between tests.
            _db = new MemoryDb();
            _files = new MemoryFiles();
            var services = new ServiceCollection().AddLogger()
                .AddSingleton<IDbOperation>(_db)
                .AddSingleton<IFileProvider>(_files);
            RegAllAboutRegInfo.RegAllInfo(services);
            // Registered as the message-error module registers them.
            _handler = services
                .AddSingleton<IMsgErrorHandler, ComMsgErrorHandler>()
                .AddSingleton<IInternalRelativeTransDetector, InteRelTransDeteCommon>()
                .AddSingleton<IDepInternalRelativeTransDetector, FssInternalTransRelative>(nameof(FssInternalTransRelative))
                .AddSingleton<IUpadeTransStatus, UpadeTransStatusCommon>()
                .AddSingleton<IUpadeTransStatusDep, FssUpadeTransStatusDep>(nameof(FssUpadeTransStatusDep))
                .Resolve<IMsgErrorHandler>();

            // The only FSS row; tests read its TransStatus JSON to see whether the common state
            // left INIT.
            _db.Fss.Add(Row.Of<IFssData>(r => { r.Xmid = Xmid; r.TransStatus = new DocFlowStates { DocFlowCommonState = DocFlowState.INIT }.JsonSerialize(true); }));
        }

        [Test]
        public void NoticeIsLinkedToTheTransactionItsPackageDescriptionNamesAndFlowFails()
        {
            // out-1 has type 1 and no relatives; rec-3 has type 3 and one earlier child, so the
            // new child must be appended after that one.
            StoreTrans("out-1", 1, null);
            StoreTrans("rec-3", 3, new TransRelativeInfo { TransChildsData = new List<TransRelative> { new TransRelative { MsgId = "earlier" } } });
            // The second document describes the failed package: circuit 06 and transaction code 3
            // point at rec-3 rather than out-1.
            var notice = Notice(new Doc { DocType = Type(1, "описаниеОшибки") }, new Doc
            {
                DocType = Type(2, "описаниеОшибочногоПакета"),
                UnpactedSourceContent = _files.Add("<пакет типДокументооборота=\"SubNotice\" идентификаторДокументооборота=\"" + Xmid +
                    "\" типТранзакции=\"DeliveryRecNotFssConfOrOperator\" кодТипаДокументооборота=\"06\" кодТипаТранзакции=\"3\" />")
            });

            _handler.OperateWithInputMsg(notice);

            // The handler writes the parent link onto the notice object itself.
            var parent = notice.TransRelativeInfo.TransParentsData.Single();
            Assert.AreEqual(("rec-3", 6, 3), (parent.MsgId, parent.DocCircType.TypeInCode, parent.TransType.TypeInCode));
            var stored = _db.Trans.Single(t => t.MsgId == "rec-3").MetaInfo.JsonDeserialize<TransInfo>();
            // The order shows an append: the existing child earlier comes first, then the notice's
            // message id err-1.
            CollectionAssert.AreEqual(new[] { "earlier", "err-1" }, stored.TransRelativeInfo.TransChildsData.Select(c => c.MsgId));
            // The child keeps the notice's own circuit code 2, not the parent's 6.
            Assert.AreEqual(2, stored.TransRelativeInfo.TransChildsData.Last().DocCircType.TypeInCode);
            // out-1's stored JSON still has no relatives.
            Assert.IsNull(_db.Trans.Single(t => t.MsgId == "out-1").MetaInfo.JsonDeserialize<TransInfo>().TransRelativeInfo);
            // The seeded FSS row moves from INIT to ERROR.
            Assert.AreEqual(DocFlowState.ERROR, _db.Fss[0].TransStatus.JsonDeserialize<DocFlowStates>().DocFlowCommonState);
        }

        [Test]
        public void WithoutPackageDescriptionTheOutgoingTransactionOfTheFlowIsParent()
        {
            // out-1 is stored second, so coming first in the list does not make rec-2 the parent.
            StoreTrans("rec-2", 2, null);
            StoreTrans("out-1", 1, null);

            var notice = Notice(new Doc { DocType = Type(1, "описаниеОшибки") });
            _handler.OperateWithInputMsg(notice);

            var parent = notice.TransRelativeInfo.TransParentsData.Single();
            Assert.AreEqual(("out-1", 6, 1), (parent.MsgId, parent.DocCircType.TypeInCode, parent.TransType.TypeInCode));
            Assert.AreEqual("err-1", _db.Trans.Single(t => t.MsgId == "out-1").MetaInfo.JsonDeserialize<TransInfo>()
                .TransRelativeInfo.TransChildsData.Single().MsgId);
        }

        [Test]
        public void FlowStillFailsWhenNoParentIsFound()
        {
            // Only rec-2 exists and the notice has no package description, so no parent is found;
            // the state change must still happen.
            StoreTrans("rec-2", 2, null);

            _handler.OperateWithInputMsg(Notice());

            Assert.AreEqual(DocFlowState.ERROR, _db.Fss[0].TransStatus.JsonDeserialize<DocFlowStates>().DocFlowCommonState);
        }

        [Test]
        public void NoticeForUnknownFlowIsRefusedAndStatusKept()
        {
            // With no stored transactions, the handler must throw exactly Exception with the flow
            // id in its message, and the FSS row keeps INIT.
            var error = Assert.Throws<Exception>(() => _handler.OperateWithInputMsg(Notice()));

            StringAssert.Contains(Xmid, error.Message);
            Assert.AreEqual(DocFlowState.INIT, _db.Fss[0].TransStatus.JsonDeserialize<DocFlowStates>().DocFlowCommonState);
        }

        private static TypeOf Type(int code, string name) => new TypeOf { TypeInCode = code, Type = name };

        /// <summary>
        /// Every notice is err-1 on flow Xmid with circuit code 2 and transaction code 1; the given
        /// documents become its package documents.
        /// </summary>
        private static TransInfo Notice(params Doc[] docs) => new TransInfo
        {
            InputContainerInfo = new InputContainerInfo { DepartamentName = DepartmentType.Fss, MsgId = "err-1" },
            PackageDesc = new PackageDesc
            {
                DocFlowId = Xmid,
                DocCircType = Type(2, "ErrorFssNotification"),
                TransactionType = Type(1, "FormF"),
                PackageDocs = docs.ToList()
            }
        };

        /// <summary>
        /// Stores a transaction row whose columns agree with its TransInfo JSON: circuit 6, the
        /// given type and optional relatives.
        /// </summary>
        private void StoreTrans(string msgId, int transType, TransRelativeInfo relatives)
        {
            var trans = new TransInfo
            {
                InputContainerInfo = new InputContainerInfo { DepartamentName = DepartmentType.Fss, MsgId = msgId },
                PackageDesc = new PackageDesc { DocFlowId = Xmid, DocCircType = Type(6, "SubNotice"), TransactionType = Type(transType, "t" + transType) },
                TransRelativeInfo = relatives
            };
            _db.Trans.Add(Row.Of<IDocFlowTrans>(r =>
            {
                r.DocFlowId = Xmid; r.MsgId = msgId; r.DocFlowType = 6; r.TransType = transType; r.MetaInfo = trans.JsonSerialize(true);
            }));
        }

        /// <summary>
        /// A table row: every property of T kept in memory.
        /// </summary>
        public class Row : DispatchProxy
        {
            /// <summary>
            /// Property values by name; a property that was never set reads as its type's default.
            /// </summary>
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            public static T Of<T>(Action<T> fill)
            {
                // Create yields a proxy that implements T, and fill sets its properties through
                // that interface.
                var row = Create<T, Row>();
                fill(row);
                return row;
            }

            /// <summary>
            /// Every interface call arrives here: cutting four characters off get_X or set_X leaves
            /// the property name. A setter stores and returns its value, and a getter returns the
            /// stored value, a new default for a value type, or null.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args)
            {
                var name = method.Name.Substring(4);
                if (method.Name.StartsWith("set_")) return _values[name] = args[0];
                return _values.TryGetValue(name, out var value) ? value
                    : method.ReturnType.IsValueType ? Activator.CreateInstance(method.ReturnType) : null;
            }
        }

        /// <summary>
        /// Holds the Firebird tables that the handler reads and writes.
        /// </summary>
        private class MemoryDb : IDbOperation, IDocFlowStorageOperator, IFssStorageOperator
        {
            /// <summary>
            /// Rows are kept in insertion order, and lookups take the first match.
            /// </summary>
            public readonly List<IDocFlowTrans> Trans = new List<IDocFlowTrans>();
            public readonly List<IFssData> Fss = new List<IFssData>();

            public IDocFlowStorageOperator GetDocFlowTranOperator => this;
            public IContentStorageOperator GetContentStorageOperator => null;
            public IFssStorageOperator GetFssStorageOperator => this;

            /// <summary>
            /// Finds a transaction by message id; a missing one throws EntryNotFoundException
            /// instead of passing null to the callback.
            /// </summary>
            public void TryFindAndOperateWith(string msgId, Action<IDocFlowTrans> dftDataAction) =>
                dftDataAction(Trans.FirstOrDefault(t => t.MsgId == msgId) ?? throw new EntryNotFoundException(msgId));

            /// <summary>
            /// The same lookup for FSS rows, by xmid.
            /// </summary>
            public void TryFindAndOperateWith(string xmid, Action<IFssData> fssOldDataAction) =>
                fssOldDataAction(Fss.FirstOrDefault(f => f.Xmid == xmid) ?? throw new EntryNotFoundException(xmid));

            /// <summary>
            /// Returns a new list, so a caller that changes it leaves Trans as it was.
            /// </summary>
            public IList<IDocFlowTrans> GetByParam(string docFlowId) => Trans.Where(t => t.DocFlowId == docFlowId).ToList();

            /// <summary>
            /// The three-key lookup throws when no row matches the flow, circuit and transaction
            /// type.
            /// </summary>
            public IDocFlowTrans GetByParam(string docFlowId, int docFlowType, int transType) =>
                GetByParam(docFlowId).FirstOrDefault(t => t.DocFlowType == docFlowType && t.TransType == transType)
                ?? throw new EntryNotFoundException(docFlowId);

            /// <summary>
            /// These members throw NotSupportedException, so any call to them ends the test with
            /// that error.
            /// </summary>
            public IList<IDocFlowTrans> GetByParam(string docFlowId, int transTypeExpect) => throw new NotSupportedException();
            public void AddNew(IDocFlowTrans newInfo) => throw new NotSupportedException();
            public void UpdateTransStatus(int cid, int newstatusInCode) => throw new NotSupportedException();
            public void UpdateTransStatus(string docFlowId, int docFlowType, int transType, int newstatusInCode) => throw new NotSupportedException();
            public void AddNewData(IFssData newDataToAdd) => throw new NotSupportedException();
        }

        private class MemoryFiles : IFileProvider
        {
            /// <summary>
            /// Document bytes keyed by InternalDocId.
            /// </summary>
            private readonly Dictionary<Guid, byte[]> _docs = new Dictionary<Guid, byte[]>();

            /// <summary>
            /// Stores the XML as UTF-8 under a new id and returns the Content that a notice carries
            /// in UnpactedSourceContent.
            /// </summary>
            public Content Add(string xml)
            {
                var content = new Content { InternalDocId = Guid.NewGuid(), FileExtention = ".xml" };
                _docs[content.InternalDocId] = Encoding.UTF8.GetBytes(xml);
                return content;
            }

            /// <summary>
            /// Each call returns a new stream over the stored bytes; an unknown id throws
            /// KeyNotFoundException from the dictionary.
            /// </summary>
            public Stream GetDocStream(IContentInfo docStorageDesc) => new MemoryStream(_docs[docStorageDesc.InternalDocId]);
            public bool CheckThatExist(IContentInfo contentInfo) => _docs.ContainsKey(contentInfo.InternalDocId);
            public void SaveDocToStorage(IContentInfo docStorageDesc, string pathToFile, bool removeOriginalFile = false) => throw new NotSupportedException();
            public void SaveDocToStorage(IContentInfo docStorageDesc, Stream docStream) => throw new NotSupportedException();
        }
    }
}
