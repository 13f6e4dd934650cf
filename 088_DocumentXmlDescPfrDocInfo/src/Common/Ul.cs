/*
 * Legal-entity data serialized in the common namespace, with the full name, short name, Inn and
 * Kpp kept as separate elements.
 */
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Common
{
	public class Ul
	{
		/// <summary>
		/// RegNumber uses the same element name as Ip.RegNumber, which lets Zped.Rns read either
		/// one interchangeably.
		/// </summary>
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "РегНомер")]
		public string RegNumber { get; set; }

		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Наименование")]
		public string Name { get; set; }

		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "НаименованиеКраткое")]
		public string ShortName { get; set; }

		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "ИНН")]
		public string Inn { get; set; }

		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "КПП")]
		public string Kpp { get; set; }

		/// <summary>
		/// Contact fields repeat those in Ip, and a null value writes nothing.
		/// </summary>
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Телефон")]
		public string PhoneNumber { get; set; }

		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "АдресЭлПочты")]
		public string Email { get; set; }
	}
}
