/*
 * Returns the inner text of the first field with the given local name, and throws
 * InvalidOperationException when no field matches.
 */
using System.Linq;
using System.Xml;

namespace Convertor1C.Helpers
{
	internal static class ConverterHelper
	{
		public static string GetFieldValue(this XmlNode[] fields, string fieldName)
		{
			return fields
				.Where(field => field.LocalName == fieldName)
				.Select(field => field.InnerText)
				.First();
		}
	}
}
