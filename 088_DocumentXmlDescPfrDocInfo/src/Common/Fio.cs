using System;
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Common
{
	
	/// <summary>
	/// All three name parts are in the УТ namespace.
	/// </summary>
	public class Fio
	{
		/// <summary>
		/// Фамилия
		/// </summary>
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Фамилия")]
		public string LastName { get; set; }
		
		/// <summary>
		/// Имя
		/// </summary>
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Имя")]
		public string FirstName { get; set; }
		
		/// <summary>
		/// Отчество
		/// </summary>
		// при попытке указать атрибут при равенстве null, в xml появляется пустой тег Отчество при сериализации объекта
		// если у объекта удалять тег в методе Serialize, то он не появляется
		// поэтому пробовал различные вариацие и выяснилось, что если у объекта для Отчество сделать свойство,
		// проверять его на Null, String.Empty и т.д. и тег не будет появляться вообще
		// естественно, документ с Отчество пустым будет считаться невалидным, но это исключает ситуации, при которых
		// будет создан объект с пустым значением Отчество
		private string _patronymic;
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Отчество")]
		public string Patronymic
		{
			get => _patronymic;
			// An empty or whitespace value, e.g. "  ", becomes null, and a null Patronymic is not
			// written. Any other value is stored as given, surrounding spaces included.
			set => _patronymic = String.IsNullOrWhiteSpace(value) ? null : value;
		}
	}
}
