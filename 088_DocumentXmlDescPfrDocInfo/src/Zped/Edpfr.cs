/*
 * Root element for Zped, holding the document and service information. Either one is omitted when
 * null.
 */
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Common;

namespace DocumentXmlDesc.PfrDocInfo.Zped
{
	[XmlRoot(Namespace = "http://пф.рф/ЗПЭД/2020-02-11", ElementName = "ЭДПФР")]
	public class Edpfr
	{
		[XmlElement(ElementName = "ЗПЭД")]
		public Zped Document { get; set; }

		[XmlElement(ElementName = "СлужебнаяИнформация")]
		public ServiceInformation ServiceInformation { get; set; }
	}
}
