/*
 * Shape of a routed message as read by the router: a strategy name plus the operation history,
 * deserialized through a converter bound to History.
 */
using CommonModule.Interfaces.Base;
using Helper.Static.Serialization.Converter;
using MessageBroker.Messages.Base;
using Newtonsoft.Json;

namespace RouteMessages.Model
{
	public class MsgPart: IMsgHistory
	{
		public string StrategyName { get; set; }

		[JsonProperty(TypeNameHandling = TypeNameHandling.Auto)]
		[JsonConverter(typeof(ConcreteTypeConverter<History>))]
		public IHistory HistoryOfOperation { get; set; }
	}
}
