/*
 * Runs the statistics send pass end to end and checks its outcome from outside. Each test writes
 * day files into a fresh temporary Stat folder and builds an IStatCommonOperator from the app's
 * container registrations. It runs CollectAllStat once, then checks what the local StatReceiver
 * got and which files remain. SetUp creates the folder and receiver before every test, and
 * TearDown disposes the receiver and deletes the whole root, so tests share no files. The settings
 * choose the case: a normal send, statistics switched off, or a proxy on a closed port.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Common;
using DepInj.Interfaces;
using DepInj.Unity;
using Logger.NLog.DepInj;
using ManagedApp.BuiderExt;
using NUnit.Framework;
using Settings.Interfaces;
using StatService.Di;
using StatService.Interfaces;
using TxCommunicationService.Di;

namespace ModuleSystem.Tests
{
    public class StatisticsPassTests
    {
        /// <summary>
        /// TearDown deletes this root recursively, which also removes the Stat folder and the Temp
        /// folder that Operator places under it.
        /// </summary>
        private string _root;
        private string _statFolder;
        private StatReceiver.StatReceiver _receiver;

        [SetUp]
        public void SetUp()
        {
            // A new Guid per test keeps each run's folder separate from any other run and from
            // leftovers.
            _root = Path.Combine(Path.GetTempPath(), "statmod-" + Guid.NewGuid());
            _statFolder = Directory.CreateDirectory(Path.Combine(_root, "Stat")).FullName;
            _receiver = new StatReceiver.StatReceiver();
        }

        [TearDown]
        public void TearDown()
        {
            // The receiver is disposed before the folder is removed.
            _receiver.Dispose();
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        private string WriteDayFile(DateTime day, string text)
        {
            // The day is formatted as two-digit year, month and day separated by dots, in
            // invariant culture so the name does not depend on the machine's locale; the result
            // fills the StatDbFileNames.OnlineMkProxyStat pattern.
            var path = Path.Combine(_statFolder, string.Format(StatDbFileNames.OnlineMkProxyStat, day.ToString("yy.MM.dd", CultureInfo.InvariantCulture)));
            File.WriteAllText(path, text);
            return path;
        }

        // Joined as the managed app's AppBuilder joins them: InitTempFolderOperator, InitZipOperator, AddStat, AddTxCommunicationService.
        private IStatCommonOperator Operator(TestAppSettings settings)
        {
            // The settings are registered as the IAppSettings singleton before Resolve, so the
            // resolved operator reads this test's folder, address and switches.
            return new ServiceCollection().AddLogger()
                .InitTempFolderOperator(Path.Combine(_root, "Temp"))
                .InitZipOperator()
                .AddStat()
                .AddTxCommunicationService()
                .AddSingleton<IAppSettings>(settings)
                .Resolve<IStatCommonOperator>();
        }

        [Test]
        public void PassSendsOldDayFilesAndDeletesThem()
        {
            // Two past days and today: the test expects only past days to be sent and deleted,
            // while today's file stays.
            var old1 = WriteDayFile(DateTime.Now.AddDays(-1), "вчера;1");
            var old2 = WriteDayFile(DateTime.Now.AddDays(-3), "третьего дня;2");
            var today = WriteDayFile(DateTime.Now, "сегодня");

            // The using block disposes the operator right after the single pass, so all asserts
            // see the finished result.
            using (var statOperator = Operator(new TestAppSettings { PathToStatFolder = _statFolder, ServiceSendUri = _receiver.Uri.ToString() }))
                statOperator.CollectAllStat();

            // One received file per past day, each expected to carry request version "1", version
            // "onlineInRef_1.0" and a single item.
            Assert.AreEqual(2, _receiver.Files.Count);
            foreach (var file in _receiver.Files)
            {
                Assert.AreEqual("1", file.RequestVersion);
                Assert.AreEqual("onlineInRef_1.0", file.Version);
                Assert.AreEqual("StatInGzipAndBase64Info", file.Items.Single().Name);
            }
            // AreEquivalent ignores order, because the order in which the two days are sent is not
            // asserted; the item content decoded as UTF-8 must equal the text written.
            CollectionAssert.AreEquivalent(new[] { "вчера;1", "третьего дня;2" },
                _receiver.Files.Select(f => Encoding.UTF8.GetString(f.Items.Single().Content)));
            Assert.IsFalse(File.Exists(old1));
            Assert.IsFalse(File.Exists(old2));
            Assert.IsTrue(File.Exists(today));
        }

        [Test]
        public void SwitchedOffStatisticsSendsNothingAndKeepsFiles()
        {
            var old = WriteDayFile(DateTime.Now.AddDays(-1), "вчера");

            // NeedOperateWithStat defaults to true in TestAppSettings, so only this test switches
            // it off.
            using (var statOperator = Operator(new TestAppSettings { PathToStatFolder = _statFolder, ServiceSendUri = _receiver.Uri.ToString(), NeedOperateWithStat = false }))
                statOperator.CollectAllStat();

            Assert.IsEmpty(_receiver.Files);
            Assert.IsTrue(File.Exists(old));
        }

        [Test]
        public void ConfiguredProxyIsTheOnlyRouteTried()
        {
            WriteDayFile(DateTime.Now.AddDays(-1), "вчера");
            // Binding to port 0 lets the OS pick a free port; stopping the listener at once leaves
            // a port that nothing listens on, so any send through it fails.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();

            // Url is the proxy address; with it set, the receiver is expected to get nothing,
            // meaning no fallback to a direct send.
            using (var statOperator = Operator(new TestAppSettings { PathToStatFolder = _statFolder, ServiceSendUri = _receiver.Uri.ToString(), Url = $"http://127.0.0.1:{closedPort}/" }))
                statOperator.CollectAllStat();

            Assert.IsEmpty(_receiver.Files, "no direct send once a proxy is set");
        }
    }
}
