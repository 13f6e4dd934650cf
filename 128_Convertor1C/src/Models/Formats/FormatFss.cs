/*
 * XmlSerializer models for two versions of the FSS prParseReestrFile SOAP envelope. Both nest
 * Envelope, Body, a request with regNum and pXmlFile, down to a rowset of rows whose fields are
 * raw nodes. The versions differ in element names, letter case and namespaces. Each constructor
 * creates its child, so a newly built envelope has the full chain ready to fill, and each envelope
 * carries the prefix map used when it is serialized.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Convertor1C.Interfaces;

namespace Convertor1C.Models.Formats
{
	#region format v1
	[XmlRoot(ElementName = "Envelope", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
	public class DocFssV1 : IFormatNamespaces
	{
		/// <summary>
		/// Starts with the service address set in the constructor; deserialization overwrites it
		/// when the input carries the attribute.
		/// </summary>
		[XmlAttribute(AttributeName = "schemaLocation")]
		public string SchemaLocation { get; set; }

		public DocFssV1Body Body { get; set; }

		[XmlIgnore]
		public XmlSerializerNamespaces GetFormatNamespaces { get; }

		public DocFssV1()
		{
			SchemaLocation = "http://ru/ibs/fss/ln/ws/FileOperationsLn.wsdl";

			Body = new DocFssV1Body();

			// The prefixes S, ns1, wsu and xsi are declared on the root, so nested elements and
			// qualified attributes reuse them.
			GetFormatNamespaces = new XmlSerializerNamespaces();
			GetFormatNamespaces.Add("S", "http://schemas.xmlsoap.org/soap/envelope/");
			GetFormatNamespaces.Add("ns1", "http://ru/ibs/fss/ln/ws/FileOperationsLn.wsdl");
			GetFormatNamespaces.Add("wsu", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
			GetFormatNamespaces.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
		}
	}

	public class DocFssV1Body
	{
		/// <summary>
		/// The request wrapper is in the FileOperationsLn namespace, the same namespace that ROWSET
		/// uses in DocFssV1XmlFile.
		/// </summary>
		[XmlElement(ElementName = "prParseReestrFile", Namespace = "http://ru/ibs/fss/ln/ws/FileOperationsLn.wsdl")]
		public DocFssV1ReestrFile ReestrFile { get; set; }

		public DocFssV1Body()
		{
			ReestrFile = new DocFssV1ReestrFile();
		}
	}

	public class DocFssV1ReestrFile
	{
		[XmlElement(ElementName = "request")]
		public DocFssV1Request Request { get; set; }

		public DocFssV1ReestrFile()
		{
			Request = new DocFssV1Request();
		}
	}

	public class DocFssV1Request
	{
		[XmlElement(ElementName = "regNum")]
		public string RegNum { get; set; }

		[XmlElement(ElementName = "pXmlFile")]
		public DocFssV1XmlFile PXmlFile { get; set; }

		public DocFssV1Request()
		{
			PXmlFile = new DocFssV1XmlFile();
		}
	}

	public class DocFssV1XmlFile
	{
		[XmlElement(ElementName = "ROWSET", Namespace = "http://ru/ibs/fss/ln/ws/FileOperationsLn.wsdl")]
		public DocFssV1Rowset RowSet { get; set; }

		public DocFssV1XmlFile()
		{
			RowSet = new DocFssV1Rowset();
		}
	}

	/// <summary>
	/// XmlRoot takes effect only when this type is the document root. When it is nested in
	/// DocFssV1XmlFile, the XmlElement on RowSet sets its name and namespace.
	/// </summary>
	[XmlRoot(ElementName = "ROWSET")]
	public class DocFssV1Rowset
	{
		/// <summary>
		/// The six header attributes mirror those of Rowset1C, with the same names and qualified
		/// form.
		/// </summary>
		[XmlAttribute("version", Form = XmlSchemaForm.Qualified)]
		public string Version { get; set; }

		[XmlAttribute("software", Form = XmlSchemaForm.Qualified)]
		public string Software { get; set; }

		[XmlAttribute("version_software", Form = XmlSchemaForm.Qualified)]
		public string SoftVersion { get; set; }

		[XmlAttribute("author", Form = XmlSchemaForm.Qualified)]
		public string Author { get; set; }

		[XmlAttribute("phone", Form = XmlSchemaForm.Qualified)]
		public string Phone { get; set; }

		[XmlAttribute("email", Form = XmlSchemaForm.Qualified)]
		public string Email { get; set; }

		/// <summary>
		/// Rows starts empty, and each ROW is bound into this list in document order.
		/// </summary>
		[XmlElement("ROW", Namespace = "http://ru/ibs/fss/ln/ws/FileOperationsLn.wsdl")]
		public List<DocFssV1RowFss> Rows { get; set; }

		public DocFssV1Rowset()
		{
			Rows = new List<DocFssV1RowFss>();
		}
	}

	public class DocFssV1RowFss
	{
		/// <summary>
		/// Version holds the row's wsu:Id attribute, not a version number.
		/// </summary>
		[XmlAttribute("Id", Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd")]
		public string Version { get; set; }

		/// <summary>
		/// All child elements of a row are kept as raw nodes, so this class fixes no set of fields.
		/// </summary>
		[XmlAnyElement]
		public XmlNode[] Fields { get; set; }
	}
	#endregion format v1

	#region format v2
	/// <summary>
	/// The version 2 root uses the same envelope element, but its body uses the eln ins/v01 types
	/// instead of FileOperationsLn.
	/// </summary>
	[XmlRoot(ElementName = "Envelope", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
	public class DocFssV2 : IFormatNamespaces
	{
		[XmlAttribute(AttributeName = "schemaLocation")]
		public string SchemaLocation { get; set; }
		public DocFssV2Body Body { get; set; }

		[XmlIgnore]
		public XmlSerializerNamespaces GetFormatNamespaces { get; }

		public DocFssV2()
		{
			SchemaLocation = "http://ru/ibs/fss/ln/ws/FileOperationsLn.wsdl";

			Body = new DocFssV2Body();

			GetFormatNamespaces = new XmlSerializerNamespaces();
			// soapenv takes the place of S, v01 and v011 cover the two fss.ru namespaces, and ns1
			// is not declared.
			GetFormatNamespaces.Add("soapenv", "http://schemas.xmlsoap.org/soap/envelope/");
            GetFormatNamespaces.Add("wsu", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
			GetFormatNamespaces.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
			GetFormatNamespaces.Add("v01", "http://www.fss.ru/integration/types/eln/ins/v01");
			GetFormatNamespaces.Add("v011", "http://www.fss.ru/integration/types/eln/v01");
		}
	}

	public class DocFssV2Body
	{
		/// <summary>
		/// The request element is prParseReestrFileRequest in the ins/v01 namespace, written with
		/// the v01 prefix.
		/// </summary>
		[XmlElement(ElementName = "prParseReestrFileRequest", Namespace = "http://www.fss.ru/integration/types/eln/ins/v01")]
		public DocFssV2ReestrFile ReestrFile { get; set; }

		public DocFssV2Body()
		{
			ReestrFile = new DocFssV2ReestrFile();
		}
	}

	public class DocFssV2ReestrFile
	{
		[XmlElement(ElementName = "request")]
		public DocFssV2Request Request { get; set; }

		public DocFssV2ReestrFile()
		{
			Request = new DocFssV2Request();
		}
	}

	public class DocFssV2Request
	{
		[XmlElement(ElementName = "regNum")]
		public string RegNum { get; set; }

		[XmlElement(ElementName = "pXmlFile")]
		public DocFssV2pXmlFile PXmlFile { get; set; }

		public DocFssV2Request()
		{
			PXmlFile = new DocFssV2pXmlFile();
		}
	}

	public class DocFssV2pXmlFile
	{
		/// <summary>
		/// The element is a lowercase rowset, unlike ROWSET in version 1. Its namespace comes from
		/// this XmlElement, because XmlRoot on DocFssV2Rowset counts only at the document root.
		/// </summary>
		[XmlElement(ElementName = "rowset")]
		public DocFssV2Rowset RowSet { get; set; }

		public DocFssV2pXmlFile()
		{
			RowSet = new DocFssV2Rowset();
		}
	}

	[XmlRoot(ElementName = "rowset", Namespace = "http://www.fss.ru/integration/types/eln/v01")]
	public class DocFssV2Rowset
	{
		[XmlAttribute("version", Form = XmlSchemaForm.Qualified)]
		public string Version { get; set; }

		[XmlAttribute("software", Form = XmlSchemaForm.Qualified)]
		public string Software { get; set; }

		[XmlAttribute("version_software", Form = XmlSchemaForm.Qualified)]
		public string SoftVersion { get; set; }

		[XmlAttribute("author", Form = XmlSchemaForm.Qualified)]
		public string Author { get; set; }

		[XmlAttribute("phone", Form = XmlSchemaForm.Qualified)]
		public string Phone { get; set; }

		[XmlAttribute("email", Form = XmlSchemaForm.Qualified)]
		public string Email { get; set; }

		/// <summary>
		/// The rows are lowercase row elements in ins/v01, written with the v01 prefix.
		/// </summary>
		[XmlElement("row", Namespace = "http://www.fss.ru/integration/types/eln/ins/v01")]
		public List<DocFssV2RowFss> Rows { get; set; }

		public DocFssV2Rowset()
		{
			Rows = new List<DocFssV2RowFss>();
		}
	}

	public class DocFssV2RowFss
	{
		/// <summary>
		/// Unlike version 1, this Id attribute is explicitly qualified, and the property is named
		/// Id.
		/// </summary>
		[XmlAttribute("Id", Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd", Form=XmlSchemaForm.Qualified)]
		public string Id { get; set; }

		[XmlAnyElement]
		public XmlNode[] Fields { get; set; }
	}
	#endregion format v2
}
