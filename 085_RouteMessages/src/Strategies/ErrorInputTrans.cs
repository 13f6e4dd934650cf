/*
 * Error route with three steps: UnpackTopicName, then MsgErrProcessing, then StorageTopicName.
 * Once all three are in the history, the shared logic returns the result topic.
 */
using MessageBroker.Interfaces.Config;
using RouteMessages.Base;
using RouteMessages.Model;

namespace RouteMessages.Strategies
{
	public class ErrorInputTrans : RouteBase
	{
		public override string NameOfStrategy => CommonModule.Interfaces.Config.StrategyNameConfig.ErrorInputTrans;

		public override void InitStrategy() {
			StrategyBase.AddNext(TopicsName.UnpackTopicName);
			StrategyBase.AddNext(TopicsName.MsgErrProcessing);
			StrategyBase.AddNext(TopicsName.StorageTopicName);
		}
	}
}
