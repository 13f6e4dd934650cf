/*
 * The XML shape of the 1C input: a ROWSET root with qualified attributes and ROW elements whose
 * child fields are kept as raw nodes.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Convertor1C.Interfaces;

namespace Convertor1C.Models.Formats
{
	[XmlRoot(ElementName = "ROWSET", Namespace = "http://ru/ibs/fss/ln/ws/FileOperationsLn.wsdl")]
	public class Rowset1C : IFormatNamespaces
	{
		[XmlAttribute(AttributeName = "version", Form = XmlSchemaForm.Qualified)]
		public string Version { get; set; }

		[XmlAttribute(AttributeName = "software", Form = XmlSchemaForm.Qualified)]
		public string Software { get; set; }

		[XmlAttribute(AttributeName = "version_software", Form = XmlSchemaForm.Qualified)]
		public string SoftVersion { get; set; }

		[XmlAttribute(AttributeName = "author", Form = XmlSchemaForm.Qualified)]
		public string Author { get; set; }

		[XmlAttribute(AttributeName = "phone", Form = XmlSchemaForm.Qualified)]
		public string Phone { get; set; }

		[XmlAttribute(AttributeName = "email", Form = XmlSchemaForm.Qualified)]
		public string Email { get;  set; }

		[XmlElement("ROW")]
		public List<Row1C> Rows { get; set; }

		/// <summary>
		/// The prefix map used when serializing; it is excluded from the XML itself.
		/// </summary>
		[XmlIgnore]
		public XmlSerializerNamespaces GetFormatNamespaces { get; }

		/// <summary>
		/// Rows starts empty, so a ROWSET with no ROW elements yields an empty list rather than
		/// null.
		/// </summary>
		public Rowset1C()
		{
			Rows = new List<Row1C>();

			GetFormatNamespaces = new XmlSerializerNamespaces();
			GetFormatNamespaces.Add("ns1", "http://ru/ibs/fss/ln/ws/FileOperationsLn.wsdl");
		}
	}

	public class Row1C
	{
		/// <summary>
		/// XmlAnyElement gathers every child element of ROW, so this class fixes no set of columns.
		/// </summary>
		[XmlAnyElement] public XmlNode[] Fields { get; set; }
	}
}
