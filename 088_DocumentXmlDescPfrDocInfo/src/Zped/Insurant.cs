/*
 * Holds a legal-entity or sole-proprietor policyholder. Zped.IsUl tests which of the two is set.
 */
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Common;

namespace DocumentXmlDesc.PfrDocInfo.Zped
{
	public class Insurant
	{
		[XmlElement(ElementName = "ЮЛ")] 		    
		public Ul PolicyholderUl { get; set; }
		[XmlElement(ElementName = "ИП")]	
		public Ip PolicyholderIp { get; set; }
	}
}
