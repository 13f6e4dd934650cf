/*
 * Zped content with policyholder, operator and employee elements. IsUl and Rns are read-only, so
 * XmlSerializer never writes them.
 */
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Zped
{
	public class Zped
	{
		[XmlElement(ElementName = "Страхователь")]
		public Insurant Insurant { get; set; }

		[XmlElement(ElementName = "Оператор")]
		public Operator Operator { get; set; }
		
		[XmlElement(ElementName = "ПредставительСотрудник")]
		public Supervisor Supervisor { get; set; }
		
		public bool IsUl => Insurant.PolicyholderUl != null;
		/// <summary>
		/// Returns the Ul RegNumber when one is set, otherwise the Ip RegNumber. It throws
		/// NullReferenceException if Insurant is null or both are unset.
		/// </summary>
		public string Rns => IsUl ? Insurant.PolicyholderUl.RegNumber : Insurant.PolicyholderIp.RegNumber;
	}
}
