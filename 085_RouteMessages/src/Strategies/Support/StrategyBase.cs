/*
 * Holds one strategy's ordered topic list. It finds the next topic by checking that the history is
 * an exact prefix of that list. A null, empty or overlong history throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MessageBroker.Interfaces.Config;
using RouteMessages.Interfaces.Base;

namespace RouteMessages.Strategies.Support
{
	public class StrategyBase: IStrategyBase
	{
		private readonly List<string> _partOfStrategy;

		public IEnumerable<string> PartOfStategy => _partOfStrategy;

		public StrategyBase() {
			_partOfStrategy = new List<string>();
		}

		public void AddNext(string nameOfPart) {
			_partOfStrategy.Add(nameOfPart);
		}

		public string GetNext(IEnumerable<string> historyPart) {
			
			if (historyPart == null ) { throw new NullReferenceException("Переданная информация об истории пуста!");}

			var history = historyPart.ToList();

			if (history.Count == 0) {throw new Exception("Предпологалось что в роутер приходит уже через что-то пройденный модуль");}

			if (history.Count > _partOfStrategy.Count)
			{
				throw new InvalidOperationException("В истории больше необходимого числа объектов нежели представлено в стратегии!");
			}

			for (int i = 0; i < _partOfStrategy.Count; i++)
			{
				// Every entry in the history has matched so far, so the next listed topic is
				// returned. For example, the list [Unpack, Storage] with history [Unpack] returns
				// Storage.
				if (i == history.Count) {return _partOfStrategy[i]; }

				if (!history[i].Equals(_partOfStrategy[i])) { 
					throw new Exception($"Ожидалось что переданные данные будут содержать однако [{_partOfStrategy[i]}] они содержат [{history[i]}]");}

			}
			
			// This is reached only when the history equals the whole list, for example [Unpack,
			// Storage] for that same list.
			return TopicsName.ResultTopicName;
		}


	}
}
