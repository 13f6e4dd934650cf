using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenbeTor
{
	/// <summary>
	/// Columns of one section. Code lookups are linear, case-sensitive and return the first match.
	/// </summary>
	public class TemplateSectionColumnList : IEnumerable<TemplateSectionColumn>
	{
		private readonly List<TemplateSectionColumn> _items = new List<TemplateSectionColumn>();
		/// <summary>
		/// Volatile so other threads see the array only once it is fully built. It is built once
		/// and never rebuilt, so later Add calls are not reflected.
		/// </summary>
		private volatile TemplateSectionColumn[] _specificColumns;
		private readonly object _specificColumnsInitSync = new object();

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
		/// Возвращает количество столбцов
		/// </summary>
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
		public TemplateSectionColumn this[int index]
		{
			get
			{
				return _items[index];
			}
		}

		[Obsolete("Use GetByCode instead")]
		public TemplateSectionColumn this[string code]
		{
			get
			{
				return this.GetByCode(code);
			}
		}

		/// <summary>
		/// Возвращает признак наличия специфик
		/// </summary>
		public bool HasSpecificsColumns
		{
			get
			{
				// Slots are null for specific numbers that no column uses.
				foreach (var column in GetSpecificColumns())
				{
					if (column != null)
						return true;
				}
				return false;
			}
		}

		#region IEnumerable<TemplateSectionColumn> Members

		public IEnumerator<TemplateSectionColumn> GetEnumerator()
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
		/// Добавляет элемент в список, если это действительно TemplateSectionColumn
		/// </summary>
		/// <param name="obj">Объект</param>
		public void Add(object obj)
		{
			TemplateSectionColumn column = obj as TemplateSectionColumn;
			if (column == null)
				return;

			_items.Add(column);
		}

		/// <summary>
		/// Проверяет наличие столбца с заданным кодом
		/// </summary>
		/// <param name="code">Код столбца</param>
		/// <returns>Признак наличия столбца</returns>
        public bool ContainsCode(string code)
		{
			foreach (TemplateSectionColumn column in _items)
			{
				if (column.Code == code)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Возвращает столбец с заданным кодом
		/// </summary>
		/// <param name="code">Код столбца</param>
		/// <returns>Столбец</returns>
		public TemplateSectionColumn GetByCode(string code)
		{
			foreach (TemplateSectionColumn column in _items)
			{
				if (column.Code == code)
					return column;
			}
			return null;
		}

		/// <summary>
		/// Проверяет наличие столбца спецификации
		/// </summary>
		/// <param name="specificFieldId">Имя поля спецификации</param>
		/// <returns>Признак наличия столбца</returns>
		public bool ContainsSpecificFieldId(string specificFieldId)
		{
			foreach (TemplateSectionColumn column in _items)
			{
				// Passing null matches columns that have no fld attribute.
				if (column.SpecificFieldId == specificFieldId)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Возвращает столбец спецификации
		/// </summary>
		/// <param name="specificFieldId">Имя поля спецификации</param>
		/// <returns>Столбец</returns>
		public TemplateSectionColumn GetBySpecificFieldId(string specificFieldId)
		{
			foreach (TemplateSectionColumn column in _items)
			{
				if (column.SpecificFieldId == specificFieldId)
					return column;
			}
			return null;
		}

		/// <summary>
		/// Возвращает столбцы спецификации по номерам специфик
		/// </summary>
		/// <returns>Массив столбцов</returns>
		public TemplateSectionColumn[] GetSpecificColumns()
		{
			if (_specificColumns != null)
				return _specificColumns;

			lock (_specificColumnsInitSync)
			{
				if (_specificColumns != null)
					return _specificColumns;

				var specificColumns = new TemplateSectionColumn[TemplateSectionColumn.SpecificColumnCount];

				foreach (TemplateSectionColumn column in _items)
				{
					// A Specific column must carry a valid fld attribute: with SpecificIndex 0 the
					// slot would be -1 and the write throws. Two columns with the same number
					// leave the later one in the slot.
					if (column.ColumnType == TemplateSectionColumnType.Specific)
						specificColumns[column.SpecificIndex - 1] = column;
				}

				_specificColumns = specificColumns;
				return specificColumns;
			}
		}

		/// <summary>
		/// Обновляет внутренние ссылки для правильной работы объекта после десериализации
		/// </summary>
		/// <param name="owner">Владелец</param>
		internal void UpdateInternalLinks(TemplateSection owner)
		{
			this.OwnerSection = owner;
			// Each column's default cell is linked through the column's own UpdateInternalLinks.
			foreach (TemplateSectionColumn column in _items)
				column.UpdateInternalLinks(owner);
		}
	}
}
