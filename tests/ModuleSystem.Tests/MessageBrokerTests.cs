using System;
using System.Threading;
using System.Threading.Tasks;
using DepInj.Interfaces;
using DepInj.Unity;
using Logger.NLog.DepInj;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Exception;
using MessageBroker.Memory;
using MessageBroker.Messages;
using MessageBroker.Messages.Base;
using NUnit.Framework;

namespace ModuleSystem.Tests
{
    public class MessageBrokerTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// The broker accepts a topic only once a receiver has asked for it, so the send is retried until then.
        /// </summary>
        internal static void SendWhenSubscribed<T>(IMessageBroker broker, string topic, T msg) where T : MessageBase<T>
        {
            var until = DateTime.UtcNow + Timeout;
            while (true)
            {
                try
                {
                    broker.Send(topic, msg);
                    return;
                }
                catch (Exception) when (DateTime.UtcNow < until)
                {
                    Thread.Sleep(5);
                }
            }
        }

        [Test]
        public void MessageReachesOnlyItsTopicsSubscriber()
        {
            // Wired as the managed app's InitTransportAbstr wires the broker.
            IServiceCollection services = new ServiceCollection().AddLogger()
                .AddSingleton<IMessageBroker, MemMessageBroker>();
            var broker = services.Resolve<IMessageBroker>();
            Assert.AreSame(broker, services.Resolve<IMessageBroker>());

            var onA = Task.Run(() => broker.Receive<SimpleMessage>("topicA"));
            var onB = Task.Run(() => broker.Receive<SimpleMessage>("topicB"));

            SendWhenSubscribed(broker, "topicA", new SimpleMessage { Text = "for A" });

            Assert.IsTrue(onA.Wait(Timeout));
            Assert.AreEqual("for A", onA.Result.Text);
            Assert.IsFalse(onB.Wait(TimeSpan.FromMilliseconds(300)));

            // The close goes to every topic received on, so the idle topicB receiver ends too.
            broker.SendCloseAll();
            var ex = Assert.Throws<AggregateException>(() => onB.Wait(Timeout));
            Assert.IsInstanceOf<CloseModuleMessageException>(ex.InnerException);
        }
    }
}
