/*
 * Base for routing strategies: each subclass lists its topic order in InitStrategy, and
 * GetNextTopic passes the message history to StrategyBase.
 */
using CommonModule.Interfaces.Base;
using RouteMessages.Interfaces;
using RouteMessages.Interfaces.Base;
using RouteMessages.Strategies.Support;

namespace RouteMessages.Base
{
	public abstract class RouteBase: IRouterStrategy
	{
		public readonly IStrategyBase StrategyBase;

		public abstract void InitStrategy();

		public abstract string NameOfStrategy { get; }

		protected RouteBase() {
			StrategyBase = new StrategyBase();
			// This runs before any derived constructor body, so StrategyBase must already be
			// assigned when it runs.
			InitStrategy();
		}

		public virtual string GetNextTopic(IHistory history) {
			return StrategyBase.GetNext(history.OperationHistory);
		}
	}
}
