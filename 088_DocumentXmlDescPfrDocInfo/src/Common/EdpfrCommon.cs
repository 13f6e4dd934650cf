/*
 * Empty base class that the generic Uprup Edpfr<T> root derives from.
 */
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Common
{
	public class EdpfrCommon
	{
	}
}
