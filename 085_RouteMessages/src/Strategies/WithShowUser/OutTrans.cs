/*
 * The WithShowUser OutTrans route goes through TransBuilderTopicName, CryptoTopicName,
 * DocFlowBuilder, StorageTopicName and PackContainerTopicName. Unlike the WithNotShowUser variant,
 * it has a DocFlowBuilder step between crypto and storage.
 */
using CommonModule.Interfaces.Config;
using MessageBroker.Interfaces.Config;
using RouteMessages.Base;
namespace RouteMessages.Strategies.WithShowUser
{
	public class OutTrans: RouteBase
	{
		public override string NameOfStrategy => StrategyNameConfig.OutTransWithShowUser;

		public override void InitStrategy() {
			StrategyBase.AddNext(TopicsName.TransBuilderTopicName);
			StrategyBase.AddNext(TopicsName.CryptoTopicName);
			StrategyBase.AddNext(TopicsName.DocFlowBuilder);
			StrategyBase.AddNext(TopicsName.StorageTopicName);
			StrategyBase.AddNext(TopicsName.PackContainerTopicName);
		}
	}
}
