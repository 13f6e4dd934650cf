using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

namespace RenbeTor
{
	/// <summary>
	/// A dictionary term: a code, its text, and extra attributes that name codes of terms in master
	/// dictionaries.
	/// </summary>
	[XmlRoot("term")]
	public class TemplateDictionaryTerm
	{
		private Dictionary<String, TermId> _extraAttributes;
		private string _value;
		private TemplateDictionary _owner;
		private object _extraAttributesSync = new object();

		// конструктор только из TemplateDictionaryTermList
		internal TemplateDictionaryTerm(TemplateDictionary owner)
		{
		    _owner = owner;
		}

		/// <summary>
		/// Конструктор для xml deserialize
		/// </summary>
		public TemplateDictionaryTerm()
		{
		}

		/// <summary>
		/// Простой конструктор
		/// </summary>
		/// <param name="id">Код термина</param>
		/// <param name="value">Текстовое значение термина</param>
		public TemplateDictionaryTerm(TemplateDictionary owner, string id, string value)
			: this(owner, new TermId(id), value)
		{
		}

		/// <summary>
		/// Простой конструктор
		/// </summary>
		/// <param name="id">Код термина</param>
		/// <param name="value">Текстовое значение термина</param>
		public TemplateDictionaryTerm(TemplateDictionary owner, TermId id, string value)
			: this(owner)
		{
			this.Id = id;
			_value = value;
		}

		/// <summary>
		/// Код термина
		/// </summary>
		[XmlIgnore]
		public TermId Id { get; private set; }

		[XmlAttribute("id")]
		public string IdSurrogate
		{
			get
			{
				return Id.ToString();
			}
			set
			{
				Id = new TermId(value);
			}
		}

		/// <summary>
		/// Gathers every attribute not bound to another member. "id" is filtered out again when the
		/// map is built.
		/// </summary>
		[XmlAnyAttribute]
		public XmlAttribute[] ExtraAttributesArray
		{
			get;
			set;
		}

		[XmlIgnore]
		public Dictionary<String, TermId> ExtraAttributes
		{
			get
			{
				// The map is built lazily, once, under a lock with a second check. It stays null
				// when the element had no extra attributes.
				if (_extraAttributes == null && ExtraAttributesArray != null)
				{
					lock (_extraAttributesSync)
					{
						// проверяем неинициированность повторно, т.к. за время ожидания могла быть инициация
						if (_extraAttributes != null) return _extraAttributes;

						// инициируем словарь дополнительных атрибутов
						var dict = new Dictionary<String, TermId>();
						foreach (var xmlAttribute in ExtraAttributesArray)
						{
							if (xmlAttribute.Name != "id")
							{
								// A repeated attribute name is an error. The message reads
								// OwnerDictionary and its template, so the owner links must
								// already be set.
								if (dict.ContainsKey(xmlAttribute.Name))
									throw new Exception(string.Format("Для элемента {1} справочника {2} формы {3} указано несколько атрибутов {0}", xmlAttribute.Name, Id, OwnerDictionary.Name, OwnerDictionary.OwnerTemplate.Name));
								// Names are interned because the same attribute names repeat
								// across many terms.
								dict.Add(String.Intern(xmlAttribute.Name), new TermId(xmlAttribute.Value));
							}
						}
						_extraAttributes = dict;
					}
				}
				return _extraAttributes;
			}
		}

		/// <summary>
		/// Текстовое значение термина
		/// </summary>
		[XmlText]
		public string ValueSurrogate
		{
			get
			{
				return _value;
			}
			set
			{
				_value = string.Intern(value);
			}
		}

		/// <summary>
		/// Текстовое значение термина
		/// </summary>
		[XmlIgnore]
		public string Value
		{
			get
			{
				// При пустом значении элемента попытаемся найти значение элемента в справочнике-хозяине
				if(string.IsNullOrEmpty(_value) && _owner != null && _owner.ParentDictionary != null)
				{
					var masterTerm = _owner.ParentDictionary.Terms[Id];
					if (masterTerm != null) return masterTerm.Value;
				}
				return _value;
			}
		}

		/// <summary>
		/// Справочник, в котором хранится элемент.
		/// </summary>
		public TemplateDictionary OwnerDictionary
		{
			get
			{
				return _owner;
			}
		}


		/// <summary>
		/// Обновляет внутренние ссылки для правильной работы объекта после десериализации
		/// </summary>
		internal void UpdateInternalLinks(TemplateDictionaryTermList TemplateDictionaryTermList)
		{
			_owner = TemplateDictionaryTermList.OwnerDictionary;
		}

		/// <summary>
		/// Возвращает список идентификаторов справочников, от которых зависит содержимое элемента
		/// </summary>
		public List<string> GetMasters()
		{
			// One master dictionary id per extra attribute. The list is empty when the term has no
			// extra attributes.
			var masters = new List<string>();
			if (ExtraAttributes != null && ExtraAttributes.Count > 0)
			{
				foreach (string eAttr in ExtraAttributes.Keys)
				{
					string dictId = TemplateDictionary.GetMasterDictionaryId(eAttr);
					masters.Add(dictId);
				}
			}
			return masters;
		}

		/// <summary>
		/// Возвращает признак отсутствия конфликта по иерархическим условиям с переданными элементами
		/// </summary>
		/// <param name="masterTerms">Набор элементов справочников-хозяев</param>
		/// <returns>Признак отсутствия ошибок</returns>
		internal bool Pass(IEnumerable<TemplateDictionaryTerm> masterTerms)
		{
			// Reads the cached field, so ExtraAttributes must have been built first. Until then
			// every set of master terms passes.
			if (_extraAttributes == null) return true;

			// Each matched attribute is struck off this copy. The term passes only if every
			// attribute was matched, e.g. attributes {a, b} with a master term only for a leave b
			// behind and give false.
			var attrs = new List<String>(_extraAttributes.Keys);

			foreach (var term in masterTerms)
			{
				var attr = TemplateDictionary.GetMasterDictionaryAttrib(term.OwnerDictionary.Id);
				if (attrs.Contains(attr))
				{
					// A master term from the matching dictionary with a different code fails at
					// once. Later terms from that same dictionary are ignored once its attribute
					// is removed.
					if (term.Id != _extraAttributes[attr]) return false;
					attrs.Remove(attr);
				}
			}

			return attrs.Count == 0;
		}
	}
}
