using System.Xml.Serialization;

namespace RenbeTor
{
	/// <summary>
	/// A cell of one row. It inherits the default-cell attributes and overrides the owner chain to
	/// go through the row.
	/// </summary>
	[XmlRoot("cell")]
	public class TemplateSectionCell
		: TemplateSectionColumnDefaultCell
	{
		/// <summary>
		/// Возвращает ссылку на объект-владелец
		/// </summary>
		[XmlIgnore]
		public override TemplateSection OwnerSection
		{
			get
			{
				// Cells get only OwnerRow from UpdateInternalLinks. OwnerColumn stays null, so the
				// section must be reached through the row.
				return OwnerRow.OwnerSection;
			}
		}

		/// <summary>
		/// Возвращает ссылку на объект-владелец
		/// </summary>
		[XmlIgnore]
		public override TemplateSectionRow OwnerRow
		{
		    get;
		    set;
		}

		/// <summary>
		/// Условие деактивации ячейки
		/// </summary>
		[XmlAttribute("pr_inp")]
		public string InactiveClause
		{
			get;
			set;
		}

        public TemplateSectionCell()
		{
			InputType = TemplateInputType.Optional;
			ValidationType = TemplateValidationType.None;
		}

		/// <summary>
		/// Обновляет внутренние ссылки для правильной работы объекта после десериализации
		/// </summary>
		/// <param name="owner">Владелец</param>
		internal void UpdateInternalLinks(TemplateSectionRow owner)
		{
			this.OwnerRow = owner;
		}
	}
}
