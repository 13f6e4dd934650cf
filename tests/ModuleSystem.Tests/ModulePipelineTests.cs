/*
 * Starts five modules (unpack, pack, routing, crypto and error handler) on one container, feeds a
 * container to the unpack topic and watches where the flow ends. A valid FSS package should reach
 * the document-flow topic, and a broken one should reach the result topic. Each test gets its own
 * temp root, new receivers on both end topics and its own cancellation source. TearDown closes,
 * cancels and requires every loop to finish before the folder is deleted.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Interfaces;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.Config;
using CommonModule.Reglament.CalcDesc;
using FileProvider.Interfaces;
using ManagedApp.BuiderExt;
using MessageBroker.Interfaces;
using MessageBroker.Messages;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.TransInfo.Result;
using NUnit.Framework;
using Topics = MessageBroker.Interfaces.Config.TopicsName;

namespace ModuleSystem.Tests
{
    /// <summary>
    /// The modules that are built, wired as ManagedApp wires them: one DepInj container with the in-memory broker,
    /// each module's Run loop on its own thread. The storage and document-flow modules wait for the database.
    /// </summary>
    public class ModulePipelineTests
    {
        /// <summary>
        /// Used for every wait in this fixture, including TearDown's wait for all the loops.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);
        private string _root;
        private IFileProvider _files;
        private IMessageBroker _broker;
        private CancellationTokenSource _cts;
        private Task[] _runs;
        /// <summary>
        /// Receivers on the two end topics; each test expects one of them to complete and the other
        /// not to.
        /// </summary>
        private Task<TransInfo> _onDocFlow;
        private Task<TransResult> _onResult;

        [SetUp]
        public void StartModules()
        {
            _root = Path.Combine(Path.GetTempPath(), "pipeline-" + Guid.NewGuid());
            var services = ModuleServices.Build(_root).InitTransportAbstr();
            // Registration info is in place before any module is built from the container.
            RegAllAboutRegInfo.RegAllInfo(services);
            IManagedApp[] modules =
            {
                UnpackContainer.Service.AppBuilder.Build(services), PackContainer.Service.AppBuilder.Build(services),
                RouteMessages.Service.AppBuilder.Build(services), CryptoOperations.Service.AppBuilder.Build(services),
                ErrorHandler.Service.AppBuilder.Build(services)
            };
            // The file provider and broker are resolved from the same container the modules were
            // built on, so test and modules share them.
            _files = services.Resolve<IFileProvider>();
            _broker = services.Resolve<IMessageBroker>();

            // The next step's topic and the result topic listen before anything is sent.
            _onDocFlow = Task.Factory.StartNew(() => _broker.Receive<TransInfo>(Topics.DocFlowBuilder), TaskCreationOptions.LongRunning);
            _onResult = Task.Factory.StartNew(() => _broker.Receive<TransResult>(Topics.ResultTopicName), TaskCreationOptions.LongRunning);
            _cts = new CancellationTokenSource();
            // One long-running task for each module, all with the same token.
            _runs = modules.Select(m => Task.Factory.StartNew(() => m.Run(_cts.Token), TaskCreationOptions.LongRunning)).ToArray();
        }

        [TearDown]
        public void StopModules()
        {
            // The close message goes first so that loops blocked in Receive return; cancelling
            // then ends the loops.
            _broker.SendCloseAll();
            _cts.Cancel();
            // Fails the test if any module's loop is still running after the timeout.
            Assert.IsTrue(Task.WaitAll(_runs, Timeout));
            // Disposed only after every loop has finished with its token.
            _cts.Dispose();
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Test]
        public void IncomingFssNoticeGoesUnpackCryptoToDocumentFlow()
        {
            // The package description gives flow-1, circuit code 07 and one uncompressed,
            // unencrypted xml document named d1.bin.
            SendIn(Container("<?xml version=\"1.0\" encoding=\"windows-1251\"?><пакет версияФормата=\"ФСС:1.0\" " +
                "типДокументооборота=\"NotifyFss\" кодТипаДокументооборота=\"07\" типТранзакции=\"Notify\" кодТипаТранзакции=\"01\" " +
                "идентификаторДокументооборота=\"flow-1\"><отправитель типСубъекта=\"оператор\" идентификаторСубъекта=\"fss\"/>" +
                "<получатель типСубъекта=\"абонент\" идентификаторСубъекта=\"tax.1234567890\"/>" +
                "<документ идентификаторДокумента=\"d1.bin\" типДокумента=\"ИзвещениеОПрочтении\" кодТипаДокумента=\"03\" " +
                "типСодержимого=\"xml\" сжат=\"false\" зашифрован=\"false\"><содержимое имяФайла=\"d1.bin\"/></документ></пакет>"));

            Assert.IsTrue(_onDocFlow.Wait(Timeout), "nothing reached the document-flow topic");
            var trans = _onDocFlow.Result;
            // The history must list unpack and then crypto, in that order, before the
            // document-flow topic.
            CollectionAssert.AreEqual(new[] { Topics.UnpackTopicName, Topics.CryptoTopicName }, trans.HistoryOfOperation.OperationHistory);
            Assert.AreEqual(StrategyNameConfig.InputTransWithShowUser, trans.StrategyName);
            Assert.AreEqual("flow-1", trans.PackageDesc.DocFlowId);
            // The code 07 in the description arrives as TypeInCode 7.
            Assert.AreEqual(7, trans.PackageDesc.DocCircType.TypeInCode);
            Assert.AreEqual("ИзвещениеОПрочтении", trans.PackageDesc.PackageDocs.Single().DocType.Type);
            // No result had reached the result topic by then.
            Assert.IsFalse(_onResult.IsCompleted);
        }

        [Test]
        public void BrokenContainerComesBackAsTheErrorHandlersResult()
        {
            // With a null description, unpack fails and the error handler's result names
            // packageDescription.xml.
            SendIn(Container(null));

            Assert.IsTrue(_onResult.Wait(Timeout), "nothing reached the result topic");
            Assert.AreEqual(1, _onResult.Result.ErrorCode);
            // The message starts with a prefix that names the unpack topic and ends in a newline.
            StringAssert.StartsWith("Ошибка в модуле " + Topics.UnpackTopicName + ":\n", _onResult.Result.Message);
            StringAssert.Contains("packageDescription.xml", _onResult.Result.Message);
            // The failure stops the flow before the document-flow topic.
            Assert.IsFalse(_onDocFlow.IsCompleted);
        }

        /// <summary>
        /// The strategy and department mark an incoming FSS transaction; unpack gets the container
        /// only through ContainerSavedInfo.
        /// </summary>
        private void SendIn(Content container) =>
            MessageBrokerTests.SendWhenSubscribed(_broker, Topics.UnpackTopicName, new TransInfo
            {
                StrategyName = StrategyNameConfig.InputTransWithShowUser,
                InputContainerInfo = new InputContainerInfo
                {
                    DepartamentName = DepartmentType.Fss, NameOfContainer = "in.zip", ContainerSavedInfo = container
                }
            });

        /// <summary>
        /// Each container holds one file, d1.bin with a single byte, beside the given description.
        /// </summary>
        private Content Container(string description) => _files.SaveContainer(description, ("d1.bin", new byte[] { 1 }));
    }
}
