/*
 * Loads filename_formats.xml from the metadata directory once, at construction, into an
 * idForm-to-format dictionary, and answers every lookup from that dictionary. Each /formats/form
 * element contributes one entry built from its idForm and format attributes. Any load failure
 * therefore surfaces from the constructor rather than from a lookup.
 */
using System.IO;
using FCRenamer.Abstractions.Internal.Metadata;
using FCRenamer.Abstractions.Internal.Metadata.FileNameFormats;
using System.Collections.Generic;
using System.Xml;

namespace FCRenamer.Metadata.FileNameFormats
{
    internal class FileNameFormatsProvider : IFileNameFormatsProvider
    {
        private readonly Dictionary<string, string> _fileNameFormats;
        public string FileName => "filename_formats.xml";

        public FileNameFormatsProvider(string pathToMetaDirectory)
        {
            string metaFilePath = Path.Combine(pathToMetaDirectory, FileName);
            _fileNameFormats = LoadFileNameFormats(metaFilePath);
        }

        public string GetFileNameFormat(string id)
        {
            // An unknown id throws FormNotSupportedException naming the id, instead of returning
            // null.
            if (!_fileNameFormats.TryGetValue(id, out string fileNameFormatValue))
            {
                throw new FormNotSupportedException("В метаданных filename_formats.xml не найден id=" + id + " для идентификации формы ");
            }

            return fileNameFormatValue;
        }

        private Dictionary<string, string> LoadFileNameFormats(string pathToFile)
        {
            var dictionary = new Dictionary<string, string>();
            XmlDocument formatsMeta = XmlHelper.LoadXmlDocumentByPath(pathToFile);

            var oList = formatsMeta.SelectNodes("/formats/form");
            foreach (XmlNode node in oList)
            {
                if (node.Attributes != null)
                {
                    // Both attributes must be present on every form element, and a duplicate
                    // idForm makes Dictionary.Add throw, failing the whole load.
                    string key = node.Attributes["idForm"].Value;
                    string value = node.Attributes["format"].Value;
                    dictionary.Add(key, value);
                }
            }

            return dictionary;
        }
    }
}
