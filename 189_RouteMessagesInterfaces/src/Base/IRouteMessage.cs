namespace RouteMessages.Interfaces.Base
{
	/// <summary>
	/// Chooses the next topic for a serialized message by its strategy and history.
	/// </summary>
	public interface IRouteMessage
	{
		string GetNextTopic(string msg);
	}
}
