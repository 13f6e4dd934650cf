/*
 * Supplies dictionary data as a new, empty dictionary on each call; args are not read, so results
 * never depend on them.
 */
using System.Collections.Generic;
using RalleTro.WELTERIX.DocEngine;

namespace Jalmevo.WELTERIX.DocEngine
{
	/// <summary>
	/// Предоставляет данные NCache
	/// </summary>
	public class DictionaryDataProvider : IDictionaryDataProvider
	{
		public IDictionary<object, object> GetData(params object[] args)
		{
			var data = new Dictionary<object, object>();

			return data;
		}
	}
}
