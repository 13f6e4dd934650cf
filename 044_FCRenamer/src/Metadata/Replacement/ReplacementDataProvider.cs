/*
 * Keeps ListOfReplacement.xml in memory. For a KND and form version, it finds the one matching
 * document entry and returns the path attribute of each of that entry's elements/element children
 * as an XPath. Children without a path are skipped, and an empty result is reported as an
 * unsupported form.
 */
using FCRenamer.Abstractions.Internal.Metadata;
using FCRenamer.Abstractions.Internal.Metadata.Replacement;
using Delimon.Win32.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FCRenamer.Metadata.Replacement
{
    internal class ReplacementDataProvider : IReplacementDataProvider
    {
        private readonly XDocument _metaFileXDoc;

        public string FileName => "ListOfReplacement.xml";

        public ReplacementDataProvider(string pathToMetaDirectory)
        {
            string pathToMetaFile = Path.Combine(pathToMetaDirectory, FileName);
            _metaFileXDoc = XmlHelper.LoadDocByPath(pathToMetaFile);
        }

        public List<ReplacementInfo> GetReplacerInfo(string knd, string version)
        {
            List<XElement> replacersListInfo = _metaFileXDoc.Root?.XPathSelectElements(GetDocXpathQueryString(knd, version)).ToList();

            // ToList never returns null, so this branch only catches a loaded document that has no
            // root element.
            if (replacersListInfo == null)
            {
                throw new FormNotSupportedException("Не удалось определить данные из файла метаданных [" + FileName + "] для knd [" + knd + "] и version [" + version + "]");
            }

            // Single demands exactly one matching entry; zero or several matches throw
            // InvalidOperationException, not FormNotSupportedException.
            var replacersInfoContent = replacersListInfo.Single().XPathSelectElements("elements/element").ToList();

            var replacementList = new List<ReplacementInfo>();

            foreach (XElement element in replacersInfoContent)
            {
                string path = element.Attribute("path")?.Value;

                if (!string.IsNullOrEmpty(path))
                {
                    replacementList.Add(new ReplacementInfo { XPath = path });
                }
            }

            if (!replacementList.Any())
            {
                throw new FormNotSupportedException("Для формы [" + knd + "][" + version + "] не поддерживается метод замены содержимого!");
            }

            return replacementList;
        }

        private string GetDocXpathQueryString(string knd, string version)
        {
            // contains() matches substrings, so version "5.0" also matches an entry whose VersForm
            // value is "5.01"; both conditions must hold on the same document entry.
            return $"document[contains(identification/param[@name=\"VersForm\"]/@value, \"{version}\") and contains(identification/param[@name=\"KND\"]/@value, \"{knd}\")]";
        }
    }
}
