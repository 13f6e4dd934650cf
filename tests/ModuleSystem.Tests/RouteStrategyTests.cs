/*
 * Tests the router that picks a message's next broker topic. The router finds the strategy named
 * in the message and compares the topics already recorded in its operation history with that
 * strategy's route. SetUp registers RouteMessage and five strategies as named singletons.
 * NextTopic builds a message with a given history and serializes it for the router. AssertRoute
 * walks a whole route prefix by prefix and expects the result topic once the route is complete.
 */
using System;
using CommonModule.Interfaces.Config;
using DepInj.Interfaces;
using DepInj.Unity;
using Helper.Static.Serialization;
using MessageBroker.Messages.Base;
using NUnit.Framework;
using RouteMessages;
using RouteMessages.Interfaces;
using RouteMessages.Interfaces.Base;
using Topics = MessageBroker.Interfaces.Config.TopicsName;

namespace ModuleSystem.Tests
{
    public class RouteStrategyTests
    {
        private IRouteMessage _router;

        [SetUp]
        public void RegisterAsTheRouterModuleDoes()
        {
            // Strategies are looked up by registration name; a name with no registration, such as
            // fssUnknown, makes the router throw.
            IServiceCollection services = new ServiceCollection();
            _router = services
                .AddSingleton<IRouteMessage, RouteMessage>()
                .AddSingleton<IRouterStrategy, RouteMessages.Strategies.WithShowUser.InputTrans>("InputTransWithShow")
                .AddSingleton<IRouterStrategy, RouteMessages.Strategies.WithShowUser.OutTrans>("OutTransWithShow")
                .AddSingleton<IRouterStrategy, RouteMessages.Strategies.WithNotShowUser.InputTrans>("InputTransNotShow")
                .AddSingleton<IRouterStrategy, RouteMessages.Strategies.WithNotShowUser.OutTrans>("OutTransNotShow")
                .AddSingleton<IRouterStrategy, RouteMessages.Strategies.ErrorInputTrans>("ErrorInputTrans")
                .Resolve<IRouteMessage>();
        }

        private string NextTopic(string strategy, params string[] passed)
        {
            var msg = new TransInfo { StrategyName = strategy };
            foreach (var topic in passed)
                msg.HistoryOfOperation.AddNewOperation(topic);
            // The router is given JSON text, so each call also exercises reading the strategy name
            // and history back from the serialized message.
            return _router.GetNextTopic(msg.JsonSerialize(true));
        }

        private void AssertRoute(string strategy, params string[] route)
        {
            // route[..i] is the first i topics. For the incoming route, history [Unpack] must lead
            // to Crypto, and [Unpack, Crypto] to DocFlowBuilder, and so on. The failure message
            // lists the history that gave the wrong answer.
            for (var i = 1; i < route.Length; i++)
                Assert.AreEqual(route[i], NextTopic(strategy, route[..i]), $"after {string.Join(", ", route[..i])}");
            // Once every topic of the route is in the history, the next topic must be the result
            // topic.
            Assert.AreEqual(Topics.ResultTopicName, NextTopic(strategy, route));
        }

        [Test]
        public void IncomingTransactionGoesUnpackCryptoDocFlowStorageThenResult()
        {
            AssertRoute(StrategyNameConfig.InputTransWithShowUser,
                Topics.UnpackTopicName, Topics.CryptoTopicName, Topics.DocFlowBuilder, Topics.StorageTopicName);
        }

        [Test]
        public void OutgoingTransactionGoesBuildCryptoDocFlowStoragePackThenResult()
        {
            AssertRoute(StrategyNameConfig.OutTransWithShowUser,
                Topics.TransBuilderTopicName, Topics.CryptoTopicName, Topics.DocFlowBuilder, Topics.StorageTopicName,
                Topics.PackContainerTopicName);
        }

        [Test]
        public void UnknownStrategyIsRefused()
        {
            var ex = Assert.Throws<Exception>(() => NextTopic("fssUnknown", Topics.UnpackTopicName));
            StringAssert.Contains("fssUnknown", ex.Message);
        }

        [Test]
        public void MessageWithoutStrategyIsRefused()
        {
            // A null strategy name is refused with an exception, like an unknown one.
            Assert.Throws<Exception>(() => NextTopic(null, Topics.UnpackTopicName));
        }

        [Test]
        public void StepOutOfTheRouteOrderIsRefused()
        {
            // Storage right after Unpack skips Crypto and DocFlowBuilder, so the router throws and
            // names the unexpected topic.
            var ex = Assert.Throws<Exception>(() =>
                NextTopic(StrategyNameConfig.InputTransWithShowUser, Topics.UnpackTopicName, Topics.StorageTopicName));
            StringAssert.Contains(Topics.StorageTopicName, ex.Message);
        }
    }
}
