/*
 * Employee representative for Zped: a nested Fio and a position string.
 */
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Common;

namespace DocumentXmlDesc.PfrDocInfo.Zped
{
	public class Supervisor
	{
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "ФИО")]
		public Fio Fio { get; set; }
		
		[XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Должность")]
		public string Position { get; set; }
	}
}
