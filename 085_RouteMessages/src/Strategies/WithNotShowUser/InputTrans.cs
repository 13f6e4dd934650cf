/*
 * The WithNotShowUser InputTrans route goes through UnpackTopicName and then StorageTopicName. A
 * history holding both leads to the result topic.
 */
using CommonModule.Interfaces.Config;
using MessageBroker.Interfaces.Config;
using RouteMessages.Base;

namespace RouteMessages.Strategies.WithNotShowUser
{
	public class InputTrans: RouteBase
	{
		public override string NameOfStrategy => StrategyNameConfig.InputTransWithNotShowUser;

		public override void InitStrategy() {
			StrategyBase.AddNext(TopicsName.UnpackTopicName);
			StrategyBase.AddNext(TopicsName.StorageTopicName);
		}
	}
}
