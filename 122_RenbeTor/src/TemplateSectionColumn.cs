using System;
using System.Xml;
using System.Xml.Serialization;

namespace RenbeTor
{
	public class TemplateSectionColumn
	{
		/// <summary>
		/// Specific numbers run from 1 to this value. It is also the length of the array from
		/// GetSpecificColumns.
		/// </summary>
		public const int SpecificColumnCount = 3;

		[XmlIgnore]
		private string _specificFieldId;

		/// <summary>
		/// Возвращает ссылку на объект-владелец
		/// </summary>
		[XmlIgnore]
		public TemplateSection OwnerSection
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает ячейку по умолчанию для столбца
		/// </summary>
		[XmlElement("default-cell")]
		public TemplateSectionColumnDefaultCell DefaultCell
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает код столбца
		/// </summary>
		[XmlAttribute("code")]
		public string Code
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает тип столбца
		/// </summary>
		[XmlAttribute("type")]
		public TemplateSectionColumnType ColumnType
		{
			get;
			set;
		}


		/// <summary>
		/// Фиктивное свойство, нужно для чтения атрибута из xml
		/// </summary>
		[XmlAttribute("nb")]
		public string _Nb //v1.0.6
		{
			get;
			set;
		}

		/// <summary>
		/// Фиктивное свойство, нужно для чтения атрибута из xml
		/// </summary>
		[XmlAttribute("id")]
		public string _Id //v1.0.6
		{
			get;
			set;
		}


		/// <summary>
		/// Возвращает имя поля специфики
		/// </summary>
		[XmlAttribute("fld")]
		public string SpecificFieldId
		{
			get
			{
				return _specificFieldId;
			}
			set
			{
				// A null or empty value is ignored, so SpecificIndex keeps its previous value (0
				// if never set).
				if (string.IsNullOrEmpty(value))
					return;

				_specificFieldId = value;
				int specificIndex = 0;
				// The first character is skipped whatever it is, e.g. "s2" gives 2. "s4", "s" and
				// "sx" throw.
				if (!int.TryParse(_specificFieldId.Substring(1), out specificIndex))
					throw new Exception("Неверный формат имени столбца специфики: " + value);
				if (specificIndex < 1 || specificIndex > SpecificColumnCount)
					throw new Exception("Недопустимый номер специфики: " + value + " (" + specificIndex + ")");

				this.SpecificIndex = specificIndex;
			}
		}

		/// <summary>
		/// Возвращает имя поля специфики
		/// </summary>
		[XmlIgnore]
		public int SpecificIndex
		{
			get;
			protected set;
		}

		/// <summary>
		/// Название колонки
		/// </summary>
		[XmlAttribute("name")]
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Условие деактивации столца
		/// </summary>
		[XmlAttribute("pr_inp")]
		public string InactiveClause
		{
			get;
			set;
		}

		/// <summary>
		/// Обновляет внутренние ссылки для правильной работы объекта после десериализации
		/// </summary>
		/// <param name="owner">Владелец</param>
		internal void UpdateInternalLinks(TemplateSection owner)
		{
			this.OwnerSection = owner;
			// The default cell is optional, so columns without one are linked only to the section.
			if (this.DefaultCell != null)
				this.DefaultCell.UpdateInternalLinks(this);
		}
	}
}
