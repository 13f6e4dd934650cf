using System.Collections.Generic;

namespace RouteMessages.Interfaces.Base
{
	/// <summary>
	/// Ordered list of the topics of one route.
	/// </summary>
	public interface IStrategyBase
	{
		void AddNext(string nameOfPart);

		string GetNext(IEnumerable<string> historyPart);
	}
}
