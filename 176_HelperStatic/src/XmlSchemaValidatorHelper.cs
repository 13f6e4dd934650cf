/*
 * Checks an XML stream against one XSD file by reading it to the end through a validating
 * XmlReader and collecting the error messages; ValidateBySchema keeps only the boolean.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Helper.Static.Common.Stream;

namespace Helper.Static
{
    /// <summary>
    /// Проверка xml по схеме xsd.
    /// </summary>
    public static class XmlSchemaValidatorHelper
    {
        public static bool ValidateBySchema(string pathToSchema, Stream xmlStream)
        {
            return ValidateBySchemaWithAllErrorText(pathToSchema, xmlStream).Item1;
        }

        /// <summary>
        /// Результат проверки и текст всех ошибок, по одной на строку.
        /// </summary>
        public static (bool, string) ValidateBySchemaWithAllErrorText(string pathToSchema, Stream xmlStream)
        {
            var errors = new List<string>();
            var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
            settings.Schemas.Add(null, pathToSchema);
            // Warnings are dropped and only Error severity is kept, so a document with warnings
            // alone still returns true.
            settings.ValidationEventHandler += (sender, args) =>
            {
                if (args.Severity == XmlSeverityType.Error)
                    errors.Add(args.Message);
            };

            xmlStream.SeekToBeginIfCan();
            // With default reader settings CloseInput is false, so disposing the reader leaves the
            // caller's stream open.
            using (var reader = XmlReader.Create(xmlStream, settings))
            {
                // The empty loop body is intended: reading every node is what drives validation
                // and fires the handler; malformed XML throws XmlException instead of being
                // collected.
                while (reader.Read())
                {
                }
            }

            // For example, two errors give (false, first + NewLine + second), and no errors give
            // true.
            return (errors.Count == 0, string.Join(Environment.NewLine, errors));
        }
    }
}
