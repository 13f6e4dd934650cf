using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenbeTor
{
	/// <summary>
	/// Ordered list of a template's dictionaries. Lookups by id scan in order and return the first
	/// match, so a later dictionary with the same id is reached only when an earlier one fails the
	/// Check() filter.
	/// </summary>
	public class TemplateDictionaryList
		: IEnumerable<TemplateDictionary>
	{
		private readonly List<TemplateDictionary> _dictionaries = new List<TemplateDictionary>();

		private Template _ownerTemplate;

		[XmlIgnore]
		public Template OwnerTemplate
		{
			get { return _ownerTemplate; }
		}

		[XmlIgnore]
		public int Count
		{
			get
			{
				return _dictionaries.Count;
			}
		}

		[XmlIgnore]
		public TemplateDictionary this[int index]
		{
			get
			{
				return _dictionaries[index];
			}
		}

		[XmlIgnore]
		[Obsolete("Use GetById instead")]
		public TemplateDictionary this[string id]
		{
			get
			{
				return GetById(id);
			}
		}

		public TemplateDictionary GetPeriodDictionary()
		{
			// Prefers "s_time" and falls back to "s_mes" only when no dictionary has the first id.
			// Returns null when neither exists.
			return GetById("s_time") ?? GetById("s_mes");
		}

		public TemplateDictionary GetYearDictionary()
		{
			// Same lookup order as the period dictionary: "s_year" first, then "s_god", then null.
			return GetById("s_year") ?? GetById("s_god");
		}

		#region IEnumerable<TemplateDictionary> Members

		public IEnumerator<TemplateDictionary> GetEnumerator()
		{
			return _dictionaries.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _dictionaries.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Добавляет элемент в список, если это действительно TemplateDictionary
		/// </summary>
		/// <param name="obj">Объект</param>
		public void Add(object obj)
		{
			// XmlSerializer fills this collection through Add. Objects of any other type, and
			// null, are dropped without error.
			if (!(obj is TemplateDictionary)) return;

			_dictionaries.Add((TemplateDictionary)obj);
		}

		/// <summary>
		/// Проверяет наличие справочника с заданным ID
		/// </summary>
		/// <param name="id">Идентификатор справочника</param>
		/// <returns>Признак наличия справочника</returns>
		public bool ContainsId(string id)
		{
			return GetById(id) != null;
		}

		/// <summary>
		/// Возвращает справочник с заданным ID
		/// </summary>
		/// <param name="id">Идентификатор справочника</param>
		/// <returns>Справочник</returns>
		public TemplateDictionary GetById(string id)
		{
			return GetById(id, false);
		}

		/// <summary>
		/// Возвращает справочник с заданным ID
		/// </summary>
		/// <param name="id">Идентификатор справочника</param>
		/// <param name="check">Признак необходимости поиска справочника только в разделе "Проверки"</param>
		/// <returns>Справочник</returns>
		public TemplateDictionary GetById(string id, bool check)
		{
			if (_dictionaries != null)
			{
				foreach (TemplateDictionary dictionary in _dictionaries)
				{
					// With check set, a dictionary whose id matches but whose Check() is false is
					// skipped, and the search goes on to later entries.
					if (dictionary.Id == id && (!check || dictionary.Check()))
						return dictionary;
				}
			}

			return null;
		}

		/// <summary>
		/// Must run after deserialization, because the owner links are XmlIgnore and stay null
		/// until set here.
		/// </summary>
		internal void UpdateInternalLinks(Template template)
		{
			_ownerTemplate = template;
			foreach (TemplateDictionary dictionary in this)
				dictionary.UpdateInternalLinks(template);
		}
	}
}
