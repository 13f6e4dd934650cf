using CommonModule.Interfaces.Base;

namespace RouteMessages.Interfaces
{
	/// <summary>
	/// A route through the pipeline, found by the StrategyName that a message carries.
	/// </summary>
	public interface IRouterStrategy
	{
		string NameOfStrategy { get; }

		/// <summary>
		/// The topic of the first step that the history has not passed yet.
		/// </summary>
		string GetNextTopic(IHistory history);
	}
}
