/*
 * The WithShowUser InputTrans route goes through UnpackTopicName, CryptoTopicName, DocFlowBuilder
 * and StorageTopicName. GetNextTopic returns the step that comes after the ones already recorded.
 */
using CommonModule.Interfaces.Config;
using MessageBroker.Interfaces.Config;
using RouteMessages.Base;
using RouteMessages.Model;

namespace RouteMessages.Strategies.WithShowUser
{
	public class InputTrans: RouteBase
	{
		public override string NameOfStrategy => StrategyNameConfig.InputTransWithShowUser;

		public override void InitStrategy() {
			StrategyBase.AddNext(TopicsName.UnpackTopicName);
			StrategyBase.AddNext(TopicsName.CryptoTopicName);
			StrategyBase.AddNext(TopicsName.DocFlowBuilder);
			StrategyBase.AddNext(TopicsName.StorageTopicName);
		}
	}
}
