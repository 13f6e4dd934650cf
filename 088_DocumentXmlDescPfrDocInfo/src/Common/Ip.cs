/*
 * Sole-proprietor data serialized in the common namespace. Fio nests as a child element holding
 * the name parts. The remaining fields are plain strings written as given.
 */
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Common
{
	public class Ip
	{
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "РегНомер")]
		public string RegNumber { get; set; }
		
		/// <summary>
		/// Fio leaves out its Patronymic element when that value is blank, so a null or
		/// whitespace-only patronymic produces no empty tag.
		/// </summary>
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "ФИО")]
		public Fio Fio { get; set; }
		
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "СНИЛС")]
		public string Snils { get; set; }
		
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "ИНН")]
		public string Inn { get; set; }
		
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Телефон")]
		public string PhoneNumber { get; set; }
		
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "АдресЭлПочты")]
		public string Email { get; set; }
	}
}
