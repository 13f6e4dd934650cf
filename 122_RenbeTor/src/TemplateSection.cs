using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenbeTor
{
	/// <summary>
	/// A form section with columns and rows. Row, column and specific code lists are built on first
	/// use and cached.
	/// </summary>
	[XmlRoot("section")]
	public class TemplateSection
	{
		[XmlIgnore]
		private List<TermId> _valueRows;
		[XmlIgnore]
		private List<TermId> _valueColumns;
		[XmlIgnore]
		private readonly Dictionary<int, List<TermId>> _specificCodes = new Dictionary<int, List<TermId>>();

		private readonly object _initValueRowsSyncObj = new object();
		private readonly object _initValueColumnsSyncObj = new object();
		private readonly object _registerSpecificSyncObj = new object();

		/// <summary>
		/// Возвращает ссылку на объект владелец
		/// </summary>
		[XmlIgnore]
		public Template OwnerTemplate
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает список столбцов
		/// </summary>
		[XmlArray("columns")]
		[XmlArrayItem("column")]
		public TemplateSectionColumnList Columns
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает список строк
		/// </summary>
		[XmlArray("rows")]
		[XmlArrayItem("row")]
		public TemplateSectionRowList Rows
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает код раздела
		/// </summary>
		[XmlAttribute("code")]
		public int Code
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает имя раздела
		/// </summary>
		[XmlAttribute("name")]
		public string Name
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
		/// Фиктивное свойство, нужно для чтения атрибута из xml
		/// </summary>
		[XmlAttribute("type")]
		public string _Type //v1.0.6
		{
			get;
			set;
		}

		/// <summary>
		/// Получить атрибуты value интервала строк
		/// </summary>
		/// <param name="from">Начало интервала</param>
		/// <param name="to">Конец интервала</param>
		/// <returns></returns>
		public List<String> GetValueRows(string from, string to)
		{
			// Built once under a lock with a second check. The list is sorted because Filter
			// relies on BinarySearch.
			if (_valueRows == null)
			{
				lock (_initValueRowsSyncObj)
				{
					if (_valueRows == null)
					{
						var valueRows = new List<TermId>();
						foreach (TemplateSectionRow row in Rows)
						{
							// Rows with the default row type, or with no code, are not value rows.
							if (row.RowType == default(TemplateSectionRowType) ||
								!row.Code.HasValue)
								continue;

							valueRows.Add(new TermId(row.Code.ToString()));
						}

						valueRows.Sort();
						_valueRows = valueRows;
					}
				}
			}

			// Callers get new string lists, so the cached list is never handed out.
			var list = _valueRows;

			if (from != null || to != null)
				list = Filter(_valueRows, from, to);

			var result = new List<string>(list.Count);

			foreach (var v in list)
				result.Add(v.ToString());

			return result;
		}

		/// <summary>
		/// Получить атрибуты value интервала столбцов
		/// </summary>
		/// <param name="from">Начало интервала</param>
		/// <param name="to">Конец интервала</param>
		/// <returns></returns>
		public List<String> GetValueColumns(string from, string to)
		{
			if (_valueColumns == null)
			{
				lock (_initValueColumnsSyncObj)
				{
					if (_valueColumns == null)
					{
						var valueColumns = new List<TermId>();
						foreach (TemplateSectionColumn column in Columns)
						{
							if (column.ColumnType != TemplateSectionColumnType.Value)
								continue;

							valueColumns.Add(new TermId(column.Code));
						}

						valueColumns.Sort();
						_valueColumns = valueColumns;
					}
				}
			}

			var list = new List<TermId>(_valueColumns);

			if (from != null || to != null)
				list = Filter(list, from, to);

			var result = new List<String>(list.Count);

			foreach (var v in list)
				result.Add(v.ToString());

			return result;
		}

		/// <summary>
		/// Получить атрибуты value интервала специфики
		/// </summary>
		/// <param name="specificNumber">Номер столбца специфики</param>
		/// <param name="from">Начало интервала</param>
		/// <param name="to">Конец интервала</param>
		/// <returns></returns>
		public List<String> GetSpecificCodes(int specificNumber, string from, string to)
		{
			// This lock registers a null placeholder and reads the current entry. The build happens
			// below under the same lock, with a second check.
			List<TermId> values;
			lock (_registerSpecificSyncObj)
			{
				if (!_specificCodes.ContainsKey(specificNumber))
					_specificCodes.Add(specificNumber, null);
				_specificCodes.TryGetValue(specificNumber, out values);
			}

			if (values == null)
			{
				lock (_registerSpecificSyncObj)
				{
					_specificCodes.TryGetValue(specificNumber, out values);
					if (values == null)
					{
						values = new List<TermId>();

						// The column is found by its field name, e.g. specific number 2 looks up
						// "s2".
						var column = this.Columns.GetBySpecificFieldId("s" + specificNumber.ToString());
						if (column != null)
						{
							var dictionaries = new List<TemplateDictionary>();

							foreach (TemplateSectionRow row in this.Rows)
							{
								var cell = row.Cells.GetByCode(column.Code);
								// A row's own cell wins. The column's default cell is used only
								// when the row has no cell for this column, not when its cell has
								// no dictionary.
								var dic = cell != null ? cell.ValidationDictionary : column.DefaultCell != null ? column.DefaultCell.ValidationDictionary : null;
								// Dictionaries are deduplicated by reference, but codes shared by
								// different dictionaries can still repeat after AddRange.
								if (dic != null && !dictionaries.Contains(dic))
									dictionaries.Add(dic);
							}

							foreach (var dic in dictionaries)
								values.AddRange(dic.Terms.GetIds());
						}

						// Sorted so Filter's BinarySearch holds.
						values.Sort();

						_specificCodes[specificNumber] = values;
					}
				}
			}

			var list = values;

			if (from != null || to != null)
				list = Filter(values, from, to);

			var result = new List<String>(list.Count);

			foreach (var v in list)
				result.Add(v.ToString());

			return result;
		}

		/// <summary>
		/// Input must be sorted ascending. A null bound means the start or end of the list, and
		/// exact bounds give an inclusive slice, e.g. [1,3,5,7] from "3" to "5" gives [3,5].
		/// </summary>
		private static List<TermId> Filter(List<TermId> list, string from, string to)
		{
			TermId cFrom = new TermId(from);
			int iFrom = from != null ? list.BinarySearch(cFrom) : 0;
			TermId cTo = new TermId(to);
			int iTo = to != null ? list.BinarySearch(cTo) : list.Count - 1;

			// The scan runs only when a bound is not present exactly. An empty list skips it and
			// yields an empty result.
			if ((iFrom < 0 || iTo < 0) && list.Count > 0)
			{
				for (int i = 0; i < list.Count; i++)
				{
					if (iFrom < 0 && list[i].CompareTo(cFrom) >= 0)
						iFrom = i;
					if (iTo < 0 && list[i].CompareTo(cTo) <= 0 &&
						(i + 1 == list.Count || list[i + 1].CompareTo(cTo) > 0))
						iTo = i;

					if (iFrom >= 0 && iTo >= 0)
						break;
				}
			}

			var result = new List<TermId>();

			if (iFrom >= 0 && iTo >= iFrom)
				result = list.GetRange(iFrom, iTo - iFrom + 1);
			else
				if (list.Count > 0)
				{
					// When no valid index range is found in a non-empty list, the given bounds
					// themselves are returned, not list members.
					if (from != null)
						result.Add(cFrom);
					if (to != null)
						result.Add(cTo);
				}

			return result;
		}

		/// <summary>
		/// Обновляет внутренние ссылки для правильной работы объекта после десериализации
		/// </summary>
		/// <param name="Template">Владелец</param>
		internal void UpdateInternalLinks(Template Template)
		{
			// Must run after deserialization and before any code list or owner lookup, since those
			// follow these links.
			this.OwnerTemplate = Template;
			Columns.UpdateInternalLinks(this);
			Rows.UpdateInternalLinks(this);
		}
	}
}
