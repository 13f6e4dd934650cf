/*
 * Builds Russian error text about missing data in sick-leave rows and in document-level
 * attributes. CheckForRequiredFields collects the labels of fields that fail a caller's predicate
 * and wraps them in one sentence per row. AppendRowSetAttrError extends a document-wide list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Convertor1C.Enums;

namespace Convertor1C.Helpers
{
	internal static class CheckDataHelper
	{
		/// <summary>
		/// Maps each attribute type to its label; a type with no entry makes the indexer throw
		/// KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<RowsetAttrType, string> rowSetAttrs;

		static CheckDataHelper()
		{
			rowSetAttrs = new Dictionary<RowsetAttrType, string>
			{
				{RowsetAttrType.Version, "версия документа"},
				{RowsetAttrType.Software, "имя программы"},
				{RowsetAttrType.SoftVersion, "версия программы"},
				{RowsetAttrType.Author, "составитель документа"},
				{RowsetAttrType.Phone, "телефон"},
				{RowsetAttrType.Email, "электронная почта"}
			};
		}

		/// <summary>
		/// The first label gets the "В целом по документу — " prefix, and later labels get a
		/// leading comma.
		/// </summary>
		public static void AppendRowSetAttrError(this StringBuilder fullErrorText, RowsetAttrType rowSetAttrType)
		{
			fullErrorText.Append(string.IsNullOrEmpty(fullErrorText.ToString())
				? $"В целом по документу — {rowSetAttrs[rowSetAttrType]}"
				: $", {rowSetAttrs[rowSetAttrType]}");
		}

		public static StringBuilder CheckForRequiredFields(
			string searchedCodeTag,
			XmlNode[] fields,
			Dictionary<string, string> requiredFields,
			Predicate<XmlNode> fieldValidation)
		{
			var sickLeeErrorText = new StringBuilder();
			var rowErrors = new StringBuilder();

			if (fields != null && fields.Any())
			{
				foreach (var requiredField in requiredFields)
				{
					var currentField = fields.FirstOrDefault(q => q.LocalName.Equals(requiredField.Key));
					// A true result from the predicate means the field is missing or invalid.
					// currentField is null when no node has that local name, so the predicate must
					// accept null.
					if (fieldValidation(currentField))
						rowErrors.AppendRowError(requiredField.Value);
				}
			}
			else
				rowErrors.AppendRowErrors(requiredFields);

			// When there are no fields at all, every required label is reported. For example,
			// labels "x" and "y" failing in a row whose code tag holds 123 give "В больничном 123
			// не хватает сведений — x, y. ".
			if (!string.IsNullOrEmpty(rowErrors.ToString()))
			{
				var fieldValue = fields?.FirstOrDefault(q => q.LocalName.Equals(searchedCodeTag))?.InnerText;

				if (string.IsNullOrEmpty(fieldValue))
					fieldValue = "с неизвестным номером";

				sickLeeErrorText.Append($"В больничном {fieldValue} не хватает сведений — {rowErrors}. ");
			}

			return sickLeeErrorText;
		}

		private static void AppendRowError(this StringBuilder rowErrors, string appendData)
		{
			rowErrors.Append(string.IsNullOrEmpty(rowErrors.ToString())
				? appendData
				: $", {appendData}");
		}

		private static void AppendRowErrors(this StringBuilder rowErrors, Dictionary<string, string> requiredFields)
		{
			foreach (var requiredField in requiredFields)
			{
				rowErrors.AppendRowError(requiredField.Value);
			}
		}
	}
}
