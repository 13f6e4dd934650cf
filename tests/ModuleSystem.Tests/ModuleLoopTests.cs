/*
 * Drives ManagedAppModuleBase's Run(token) loop with two small modules over a fresh in-memory
 * broker. FailingModule throws from every step, and the test reads the reports that the loop posts
 * to the error-handler topic. EchoModule blocks in Receive, which shows that a close message ends
 * the loop without the token. Each loop runs on a long-running task, so the test thread can send,
 * receive and wait with timeouts.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Common;
using CommonModule;
using DepInj.Interfaces;
using DepInj.Unity;
using Logger.Interfaces;
using Logger.NLog.DepInj;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Config;
using MessageBroker.Memory;
using MessageBroker.Messages;
using MessageBroker.Messages.Base;
using NUnit.Framework;

namespace ModuleSystem.Tests
{
    public class ModuleLoopTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        private class FailingModule : ManagedAppModuleBase
        {
            public FailingModule(ILogger<ManagedAppBase> logger, IMessageBroker broker) : base(logger, broker) { }

            public override string NameOfModuleTopic => "failingTopic";

            public override void Run()
            {
                Thread.Sleep(5);
                // The nested exception lets the test check that the report carries both the outer
                // and the inner message.
                throw new InvalidOperationException("outer", new ArgumentException("inner"));
            }
        }

        private class EchoModule : ManagedAppModuleBase
        {
            /// <summary>
            /// Filled on the loop's thread and taken on the test thread; BlockingCollection is safe
            /// for that.
            /// </summary>
            public readonly BlockingCollection<string> Received = new BlockingCollection<string>();

            public EchoModule(ILogger<ManagedAppBase> logger, IMessageBroker broker) : base(logger, broker) { }

            public override string NameOfModuleTopic => "echoTopic";

            public override void Run()
            {
                Received.Add(Broker.Receive<SimpleMessage>(NameOfModuleTopic).Text);
            }
        }

        private IServiceCollection _services;
        private IMessageBroker _broker;

        [SetUp]
        public void SetUp()
        {
            // A new container and broker for each test keep one test's topics from reaching
            // another.
            _services = new ServiceCollection().AddLogger().AddSingleton<IMessageBroker, MemMessageBroker>();
            _broker = _services.Resolve<IMessageBroker>();
        }

        [Test]
        public void FailingStepIsReportedToErrorHandlerAndLoopRunsUntilCancelled()
        {
            var module = new FailingModule(_services.Resolve<ILogger<ManagedAppBase>>(), _broker);
            using var cts = new CancellationTokenSource();
            var run = Task.Factory.StartNew(() => module.Run(cts.Token), TaskCreationOptions.LongRunning);

            // Two reports in a row show that the loop went on after the first failure.
            for (var i = 0; i < 2; i++)
            {
                // A new receiver for each round, so each round needs its own report.
                var receive = Task.Run(() => _broker.Receive<RawErrorMessage>(TopicsName.ErrorHandlerTopicName));
                Assert.IsTrue(receive.Wait(Timeout));
                Assert.AreEqual("failingTopic", receive.Result.Source);
                // A failing step is reported with error code 1, and the module's topic is the
                // source.
                Assert.AreEqual(1, receive.Result.ErrorCode);
                // The report's text joins the outer message, a fixed marker line and the inner
                // message with newlines.
                Assert.AreEqual("outer\nВнутреннее исключение:\ninner", receive.Result.Error);
            }
            // The loop is still running after both failures.
            Assert.IsFalse(run.IsCompleted);

            cts.Cancel();
            Assert.IsTrue(run.Wait(Timeout));
        }

        [Test]
        public void CloseMessageEndsRunWithoutCancellation()
        {
            var module = new EchoModule(_services.Resolve<ILogger<ManagedAppBase>>(), _broker);
            var run = Task.Factory.StartNew(() => module.Run(CancellationToken.None), TaskCreationOptions.LongRunning);

            // Retried until the module's Receive has subscribed to echoTopic.
            MessageBrokerTests.SendWhenSubscribed(_broker, module.NameOfModuleTopic, new SimpleMessage { Text = "first" });
            Assert.IsTrue(module.Received.TryTake(out var text, Timeout));
            Assert.AreEqual("first", text);

            // The close message ends the second, pending Receive; Run returns with the token never
            // cancelled, and the Count check shows that no second text was added.
            _broker.SendCloseAll();
            Assert.IsTrue(run.Wait(Timeout));
            Assert.AreEqual(0, module.Received.Count);
        }
    }
}
