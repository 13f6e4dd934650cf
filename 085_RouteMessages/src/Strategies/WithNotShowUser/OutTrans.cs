/*
 * The WithNotShowUser OutTrans route goes through TransBuilderTopicName, CryptoTopicName,
 * StorageTopicName and PackContainerTopicName in that order. The result topic follows once all
 * four are in the history.
 */
using CommonModule.Interfaces.Config;
using MessageBroker.Interfaces.Config;
using RouteMessages.Base;
namespace RouteMessages.Strategies.WithNotShowUser
{
	public class OutTrans: RouteBase
	{
		public override string NameOfStrategy => StrategyNameConfig.OutTransWithNotShowUser;

		public override void InitStrategy() {
			StrategyBase.AddNext(TopicsName.TransBuilderTopicName);
			StrategyBase.AddNext(TopicsName.CryptoTopicName);
			StrategyBase.AddNext(TopicsName.StorageTopicName);
			StrategyBase.AddNext(TopicsName.PackContainerTopicName);
		}
	}
}
