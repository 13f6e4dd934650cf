using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenbeTor
{
	/// <summary>
	/// Cells of one row, matched to columns by ColumnCode. Lookups are linear, case-sensitive and
	/// return the first match.
	/// </summary>
	public class TemplateSectionCellList : IEnumerable<TemplateSectionCell>
	{
		private readonly List<TemplateSectionCell> _items = new List<TemplateSectionCell>();
		/// <summary>
		/// Возвращает ссылку на объект-владелец
		/// </summary>
		[XmlIgnore]
		public TemplateSectionRow OwnerRow
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает количество столбцов
		/// </summary>
		[XmlIgnore]
		public int Count
		{
			get
			{
				return _items.Count;
			}
		}

		/// <summary>
		/// Возвращает столбец по индексу
		/// </summary>
		[XmlIgnore]
		public TemplateSectionCell this[int index]
		{
			get
			{
				return _items[index];
			}
		}

		#region IEnumerable<TemplateSectionCell> Members

		public IEnumerator<TemplateSectionCell> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Добавляет элемент в список, если это действительно TemplateSectionCell
		/// </summary>
		/// <param name="obj">Объект</param>
		public void Add(object obj)
		{
			// XmlSerializer fills the list through Add. Non-cell objects and null are dropped
			// without error.
			TemplateSectionCell column = obj as TemplateSectionCell;
			if (column == null)
				return;

			_items.Add(column);
		}

		/// <summary>
		/// Проверяет наличие столбца с заданным кодом
		/// </summary>
		/// <param name="columnCode">Код столбца</param>
		/// <returns>Признак наличия столбца</returns>
		public bool ContainsCode(string columnCode)
		{
			foreach (TemplateSectionColumnDefaultCell column in _items)
			{
				if (column.ColumnCode == columnCode)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Возвращает столбец с заданным кодом
		/// </summary>
		/// <param name="columnCode">Код столбца</param>
		/// <returns>Столбец</returns>
		public TemplateSectionCell GetByCode(string columnCode)
		{
			foreach (TemplateSectionCell column in _items)
			{
				if (column.ColumnCode == columnCode)
					return column;
			}
			return null;
		}

		/// <summary>
		/// Обновляет внутренние ссылки для правильной работы объекта после десериализации
		/// </summary>
		/// <param name="owner">Владелец</param>
		internal void UpdateInternalLinks(TemplateSectionRow owner)
		{
			this.OwnerRow = owner;
			// Cells are linked to the row only. Each cell's column is resolved later from its
			// ColumnCode.
			foreach (TemplateSectionCell cell in _items)
				cell.UpdateInternalLinks(owner);
		}
	}
}
