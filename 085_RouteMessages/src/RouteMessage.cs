/*
 * Routes a JSON message. Strategies passed in at construction are registered under their
 * NameOfStrategy. GetNextTopic deserializes the message, picks the strategy named in it, and asks
 * that strategy for the next topic based on the recorded history.
 */
using System;
using System.Collections.Generic;
using CommonModule.CommonFactory;
using CommonModule.Interfaces.Base;
using CommonModule.Interfaces.BaseFactory;
using Helper.Static.Serialization;
using RouteMessages.Interfaces;
using RouteMessages.Interfaces.Base;
using RouteMessages.Model;

namespace RouteMessages
{
	public class RouteMessage: IRouteMessage
	{
		private readonly IBaseFactoryFroStr<IRouterStrategy> _routerFactory;

		public RouteMessage(IEnumerable<IRouterStrategy> routerStrategies) {
			_routerFactory = new BaseFactoryForStr<IRouterStrategy>();
			InitFactory(routerStrategies);
		}

		private void InitFactory(IEnumerable<IRouterStrategy> routerStrategies)
		{
			foreach (var routerStrategy in routerStrategies)
			{
				_routerFactory.AddInstance(routerStrategy.NameOfStrategy, routerStrategy);
			}
			
		}

		public string GetNextTopic(string msg) {
			var part = msg.JsonDeserialize<MsgPart>();
			// A message without a strategy name is rejected before the lookup, because there is no
			// name to look up.
			if (string.IsNullOrEmpty(part.StrategyName)) { throw new Exception("Стратегия не задана!"); }

			var strategy = _routerFactory.GetInstance(part.StrategyName);

			return strategy.GetNextTopic(part.HistoryOfOperation);
			
		}
	}
}
