/*
 * Checks the statistics pass. Old day files in the stat folder are sent to a local StatReceiver,
 * then deleted, while other files stay. Build registers the configuration, the stat and
 * communication services, and a hosted pass that starts without delay. Each test gets a fresh
 * folder and receiver. One test runs the hosted cycle. The others call CollectAllStat directly,
 * with statistics switched off or a proxy that cannot be reached.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Common;
using Config;
using Config.Interfaces;
using Config.Parts;
using Db.Common;
using Helper.Module.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NUnit.Framework;
using StatService.BackgroundService;
using StatService.Net.Di;
using StatService.Net.Interfaces;
using TempFldOperator.Di;
using TempFldOperator.Interfaces.Settings.Impl;
using TxCommunicationService.Di;

namespace WebModule.Tests
{
    public class StatisticsPassTests
    {
        /// <summary>
        /// A unique folder per test that holds both the Stat and Temp folders, removed in TearDown.
        /// </summary>
        private string _root;
        private string _statFolder;
        private StatReceiver.StatReceiver _receiver;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), "stat-" + Guid.NewGuid());
            _statFolder = Directory.CreateDirectory(Path.Combine(_root, "Stat")).FullName;
            // A local receiver whose Uri becomes ServiceSendUri, so the files that get sent can be
            // inspected.
            _receiver = new StatReceiver.StatReceiver();
        }

        [TearDown]
        public void TearDown()
        {
            _receiver.Dispose();
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        /// <summary>
        /// 158's cycle with no pause before the first run; the rest is 158's own.
        /// </summary>
        private class StatPassNow : StatServiceBackgroundService
        {
            public StatPassNow(IServiceProvider serviceProvider, ILoggerFactory loggerFactory, IStatCommonOperator statCommonOperator)
                : base(serviceProvider, loggerFactory, statCommonOperator)
            {
            }

            /// <summary>
            /// A zero pause makes the first pass start as soon as StartAsync is called, instead of
            /// after the base class's delay.
            /// </summary>
            protected override TimeSpan PauseBeforeStart => TimeSpan.Zero;
        }

        private string WriteDayFile(DateTime day, string text)
        {
            // The day goes into the file name as yy.MM.dd, so 3 May 2024 gives "24.05.03".
            // Invariant culture keeps the date text the same on every machine.
            var path = Path.Combine(_statFolder, string.Format(StatDbFileNames.OnlineMkProxyStat, day.ToString("yy.MM.dd", CultureInfo.InvariantCulture)));
            File.WriteAllText(path, text);
            return path;
        }

        // Registered as 082's AddServices and AddBackServices register them; 181's IDbSettings with no database behind it.
        private ServiceProvider Build(StatSettings stat, ProxySettings proxy = null) => Services.Build(s => s
            .AddSingleton<IWebAppConfig>(new WebAppConfig
            {
                FoldersSettings = new FolderSettings { PathToStatFolder = _statFolder },
                StatCommonSettings = stat,
                ProxySettings = proxy ?? new ProxySettings { Login = "", Password = "", Url = "" }
            })
            .AppendCommonDbService()
            .AddTempFldOperator(new TempFldSettings { TempFolderPath = Path.Combine(_root, "Temp") })
            .AddSingleton<IGzipModuleOperator, ZipNetHelper.GzipOperator>()
            .AddStat().AddTxCommunicationService()
            .AddHostedService<StatPassNow>());

        /// <summary>
        /// Statistics switched on, sent once a day to the local receiver.
        /// </summary>
        private StatSettings SendToReceiver() => new StatSettings
        {
            NeedOperateWithStat = true,
            TimeBetweenStatSend = TimeSpan.FromHours(24),
            ServiceSendUri = _receiver.Uri.ToString()
        };

        [Test]
        public void BackgroundPassSendsOldDayFilesAndDeletesThem()
        {
            // Yesterday and three days ago count as old days and must be sent. Today's file and
            // the one with "x" in place of a date must stay.
            var old1 = WriteDayFile(DateTime.Now.AddDays(-1), "вчера;1");
            var old2 = WriteDayFile(DateTime.Now.AddDays(-3), "третьего дня;2");
            var today = WriteDayFile(DateTime.Now, "сегодня");
            var undated = Path.Combine(_statFolder, string.Format(StatDbFileNames.OnlineMkProxyStat, "x"));
            File.WriteAllText(undated, "без даты");

            using (var provider = Build(SendToReceiver()))
            {
                // Single fails if any hosted service other than StatPassNow gets registered.
                var pass = provider.GetServices<IHostedService>().Single();
                pass.StartAsync(CancellationToken.None).Wait();
                // Waits up to 30 seconds for the two old days to arrive.
                Assert.IsTrue(_receiver.WaitForFiles(2, TimeSpan.FromSeconds(30)));
                // Waits for the running pass to end.
                pass.StopAsync(CancellationToken.None).Wait();
            }

            // Exactly two files arrive: neither today's nor the undated file was sent.
            Assert.AreEqual(2, _receiver.Files.Count);
            foreach (var file in _receiver.Files)
            {
                // Each request carries the fixed version fields and one item. That item's content,
                // decoded as UTF-8, is a day file's original text.
                Assert.AreEqual("1", file.RequestVersion);
                Assert.AreEqual("onlineInRef_1.0", file.Version);
                Assert.AreEqual("StatInGzipAndBase64Info", file.Items.Single().Name);
            }
            CollectionAssert.AreEquivalent(new[] { "вчера;1", "третьего дня;2" },
                _receiver.Files.Select(f => Encoding.UTF8.GetString(f.Items.Single().Content)));
            Assert.IsFalse(File.Exists(old1));
            Assert.IsFalse(File.Exists(old2));
            Assert.IsTrue(File.Exists(today));
            Assert.IsTrue(File.Exists(undated));
        }

        /// <summary>
        /// Two cases, each of which must send nothing: statistics off with a 24-hour interval, and
        /// statistics on with a zero interval.
        /// </summary>
        [TestCase(false, 24)]
        [TestCase(true, 0)]
        public void SwitchedOffStatisticsSendsNothingAndKeepsFiles(bool needOperate, int hoursBetween)
        {
            var old = WriteDayFile(DateTime.Now.AddDays(-1), "вчера");
            var stat = SendToReceiver();
            stat.NeedOperateWithStat = needOperate;
            stat.TimeBetweenStatSend = TimeSpan.FromHours(hoursBetween);

            using (var provider = Build(stat))
                provider.GetRequiredService<IStatCommonOperator>().CollectAllStat();

            Assert.IsEmpty(_receiver.Files);
            Assert.IsTrue(File.Exists(old));
        }

        [Test]
        public void ConfiguredProxyIsTheOnlyRouteTried()
        {
            var old = WriteDayFile(DateTime.Now.AddDays(-1), "вчера");
            // Takes a free port and closes it at once, so the proxy points at a port where nothing
            // listens.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();

            using (var provider = Build(SendToReceiver(), new ProxySettings { Login = "", Password = "", Url = $"http://127.0.0.1:{closedPort}/" }))
                provider.GetRequiredService<IStatCommonOperator>().CollectAllStat();

            // Once the proxy fails, nothing reaches the receiver, which shows there is no fallback
            // to a direct send.
            Assert.IsEmpty(_receiver.Files, "no direct send once a proxy is set");
            Assert.IsTrue(File.Exists(old), "the unsent day's file stays for the next pass");
        }
    }
}
