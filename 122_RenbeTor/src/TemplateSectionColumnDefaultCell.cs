using System.Xml.Serialization;
using System.ComponentModel;

namespace RenbeTor
{
	/// <summary>
	/// XmlInclude lets the serializer handle the derived row cell through this base type.
	/// </summary>
	[XmlInclude(typeof(TemplateSectionCell))]
	public class TemplateSectionColumnDefaultCell
	{
		protected TemplateSectionColumn _column;
		protected TemplateDictionary _dictionary;
		protected TemplateDictionary _validationDictionary;

		/// <summary>
		/// Ссылка на объект-владелец
		/// </summary>
		[XmlIgnore]
		public Template OwnerTemplate
		{
			get
			{
				// Follows column, then section, then template. Needs UpdateInternalLinks to have
				// run.
				return OwnerSection.OwnerTemplate;
			}
		}

		/// <summary>
		/// Возвращает ссылку на объект-владелец
		/// </summary>
		[XmlIgnore]
		public virtual TemplateSection OwnerSection
		{
			get
			{
				return OwnerColumn.OwnerSection;
			}
		}

		/// <summary>
		/// Возвращает ссылку на объект-владелец
		/// </summary>
		[XmlIgnore]
		public TemplateSectionColumn OwnerColumn
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает код столбца
		/// </summary>
		[XmlAttribute("column")]
		public string ColumnCode
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает ссылку на объект-владелец
		/// </summary>
		[XmlIgnore]
		public virtual TemplateSectionRow OwnerRow
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает ссылку на объект
		/// </summary>
		[XmlIgnore]
		public TemplateSectionColumn Column
		{
			get
			{
				// The cache is rechecked against the current ColumnCode on every read, so changing
				// the code takes effect. A code with no column gives null.
				if (string.IsNullOrEmpty(ColumnCode))
					_column = null;
				else
					if (_column == null || _column.Code != ColumnCode)
						_column = this.OwnerSection.Columns.GetByCode(ColumnCode);
				return _column;
			}
		}

		/// <summary>
		/// Возвращает идентификатор справочника допустимых значений
		/// </summary>
		[XmlAttribute("dic")]
		public string DictionaryId
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает ссылку на объект справочника допустимых значений
		/// </summary>
		[XmlIgnore]
		public TemplateDictionary Dictionary
		{
			get
			{
				if (string.IsNullOrEmpty(DictionaryId))
					_dictionary = null;
				else
					if (_dictionary == null || _dictionary.Id != DictionaryId)
						_dictionary = this.OwnerTemplate.Dictionaries.GetById(DictionaryId, true);
				return _dictionary;
			}
		}

		/// <summary>
		/// Возвращает формат ячейки (C, N)
		/// </summary>
		[XmlAttribute("format")]
		public string Format
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает ссылку на объект
		/// </summary>
		[XmlAttribute("default")]
		public string DefaultValue
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает тип вводимого значения
		/// </summary>
		[XmlAttribute("inputType")]
		public TemplateInputType InputType
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает или задает тип значения контроля
		/// </summary>
		[DefaultValue(TemplateValidationType.None)]
		[XmlAttribute("vldType")]
		public TemplateValidationType ValidationType
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает идентификатор значения контроля (в зависимости от ValidationType)
		/// </summary>
		[XmlAttribute("vld")]
		public string ValidationClause
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает используемый для контроля справочник
		/// </summary>
		[XmlIgnore]
		public TemplateDictionary ValidationDictionary
		{
			get
			{
				// The validation dictionary applies only to VldApplication with a clause. In every
				// other case, and when that lookup finds nothing, Dictionary is used.
				if (ValidationType != TemplateValidationType.VldApplication || string.IsNullOrEmpty(ValidationClause))
					return Dictionary;
				else
				{
					// The cache is refreshed when the clause changes. A failed lookup leaves it
					// null and is retried on the next read.
					if (_validationDictionary == null || _validationDictionary.Id != ValidationClause)
						_validationDictionary = OwnerTemplate.Dictionaries.GetById(ValidationClause, true);
					return _validationDictionary ?? Dictionary;
				}
			}
		}

		public TemplateSectionColumnDefaultCell()
		{
			this.InputType = TemplateInputType.Optional;
			this.ValidationType = TemplateValidationType.None;
		}

		/// <summary>
		/// Обновляет внутренние ссылки для правильной работы объекта после десериализации
		/// </summary>
		/// <param name="owner">Владелец</param>
		internal void UpdateInternalLinks(TemplateSectionColumn owner)
		{
			this.OwnerColumn = owner;
		}
	}
}
