using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenbeTor
{
	/// <summary>
	/// Keeps terms in insertion order plus an index sorted by code. Several terms may share a code.
	/// </summary>
	public class TemplateDictionaryTermList : IEnumerable<TemplateDictionaryTerm>
	{
		[XmlIgnore]
		private readonly List<TemplateDictionaryTerm> _terms = new List<TemplateDictionaryTerm>();

		[XmlIgnore]
		private readonly SortedList<TermId, List<TemplateDictionaryTerm>> _sortedList = new SortedList<TermId, List<TemplateDictionaryTerm>>();

		/// <summary>
		/// Возвращает спарвочник-владелец списка
		/// </summary>
		[XmlIgnore]
		public TemplateDictionary OwnerDictionary
		{
			get;
			set;
		}

		#region XmlIgnore

		/// <summary>
		/// Возвращает количество элементов
		/// </summary>
		public int Count
		{
			get
			{
				return _terms.Count;
			}
		}

		/// <summary>
		/// Возвращает элемент по индексу
		/// </summary>
		public TemplateDictionaryTerm this[int index]
		{
			get
			{
				return _terms[index];
			}
		}

		/// <summary>
		/// Возвращает элемент по коду
		/// </summary>
		public TemplateDictionaryTerm this[TermId id]
		{
			get
			{
				if (id == null)
					return null;

				// When several terms share the code, the first one added is returned.
				if (_sortedList.ContainsKey(id))
					return _sortedList[id][0];

				return null;
			}
		}

		/// <summary>
		/// Возвращает элемент по коду
		/// </summary>
		public TemplateDictionaryTerm this[string id]
		{
			get
			{
				return this[new TermId(id)];
			}
		}

		/// <summary>
		/// Возвращает все элементы с идентификатором. Если таковых нет - то пустой список
		/// </summary>
		public List<TemplateDictionaryTerm> GetAllById(TermId id)
		{
			// Returns the live index list, so changing it changes the lookup. A missing code gives
			// a new empty list each time.
			if(_sortedList.ContainsKey(id)) return _sortedList[id];

			return new List<TemplateDictionaryTerm>();
		}

		#endregion

		#region IEnumerable<TemplateDictionaryTerm> Members

		public IEnumerator<TemplateDictionaryTerm> GetEnumerator()
		{
			return _terms.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _terms.GetEnumerator();
		}

		#endregion


		/// <summary>
		/// Добавляет элемент в конец списка
		/// </summary>
		/// <param name="term">Добавляемый элемент</param>
		public void Add(TemplateDictionaryTerm term)
		{
			_terms.Add(term);
			// The owner link is set before indexing. term.Id must not be null, since SortedList
			// rejects null keys.
			term.UpdateInternalLinks(this);

			if (!_sortedList.ContainsKey(term.Id))
				_sortedList.Add(term.Id, new List<TemplateDictionaryTerm>());
			_sortedList[term.Id].Add(term);
		}

		/// <summary>
		/// Удаляет элемент из списка
		/// </summary>
		/// <param name="term">Вдаляемый элемент</param>
		public void Remove(TemplateDictionaryTerm term)
		{
			// The index is touched only if the term was really in the list. A code's key is
			// dropped with its last term, so ContainsId and GetIds show only codes still present.
			if (_terms.Remove(term) && _sortedList.ContainsKey(term.Id))
			{
				_sortedList[term.Id].Remove(term);
				if(_sortedList[term.Id].Count == 0)
					_sortedList.Remove(term.Id);
			}
		}

		/// <summary>
		/// Проверяет наличие специфики в справочнике по заданному идентификатору
		/// </summary>
		/// <param name="id">Идентификатор</param>
		/// <returns>Признак наличия</returns>
		public bool ContainsId(string id)
		{
			return ContainsId(new TermId(id));
		}

		/// <summary>
		/// Проверяет наличие специфики в справочнике по заданному идентификатору
		/// </summary>
		/// <param name="id">Идентификатор</param>
		/// <returns>Признак наличия</returns>
		public bool ContainsId(TermId id)
		{
			return _sortedList.ContainsKey(id);
		}

		/// <summary>
		/// Обновляет внутренние ссылки для правильной работы объекта после десериализации
		/// </summary>
		/// <param name="owner">Владелец</param>
		internal void UpdateInternalLinks(TemplateDictionary owner)
		{
			this.OwnerDictionary = owner;
			foreach (var term in _terms)
				term.UpdateInternalLinks(this);
		}
		
		/// <summary>
		/// Distinct codes in sorted order, as a live read-only view of the index keys.
		/// </summary>
		public IList<TermId> GetIds()
		{
			return _sortedList.Keys;
		}
	}
}
