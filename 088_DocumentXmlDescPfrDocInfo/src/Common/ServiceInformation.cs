/*
 * GUID and timestamp elements, both placed in a namespace different from the common one used
 * elsewhere.
 */
using System;
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Common
{
	public class ServiceInformation
	{
		[XmlElement(Namespace = "http://пф.рф/АФ/2018-12-07", ElementName = "GUID")]
		public string Guid { get; set; }

		/// <summary>
		/// The timestamp is stored as a string, so callers must format it before assigning.
		/// </summary>
		[XmlElement(Namespace = "http://пф.рф/АФ/2018-12-07", ElementName = "ДатаВремя")]
		public string DataTime { get; set; }
	}
}
