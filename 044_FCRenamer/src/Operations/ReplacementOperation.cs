/*
 * Rewrites chosen values inside an XML file. It validates the arguments, loads the input as an
 * XDocument and identifies the form's KND and VersForm. It then asks the singleton metadata
 * provider for that form's replaceable XPaths and, at each XPath, swaps any node value that is a
 * key in dataToReplace for its mapped value. The document is saved to the output only after every
 * XPath succeeds, so on failure this method writes nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using FCRenamer.Abstractions;
using FCRenamer.Abstractions.Internal.Metadata;
using FCRenamer.Abstractions.Internal.Metadata.Replacement;
using FCRenamer.Abstractions.Internal.Operations;

namespace FCRenamer.Operations
{
    internal class ReplacementOperation : IReplacementOperation
    {
        public void ReplaceFileElements(string fileName, Stream inputFileContent, Stream outputFileContent, Dictionary<string, string> dataToReplace)
        {
            CheckInputParams(fileName, inputFileContent, outputFileContent, dataToReplace);
            try
            {
                // Rewinding lets an already-read stream be loaded from its start; a non-seekable
                // stream is read from its current position.
                if (inputFileContent.CanSeek)
                {
                    inputFileContent.Seek(0, SeekOrigin.Begin);
                }

                var document = XDocument.Load(inputFileContent);

                var irEngine = InternalInterfaceProvider.GetFromSingleton<RegexPatterns>();

                var model = irEngine.IdentificateDocument(document.Root, "xml");

                // Identification must yield exactly two entries, read below as KND and VersForm;
                // any other count is treated as an unknown format.
                if (model.Count != 2)
                {
                    throw new FormNotSupportedException("Не удалось определить формат файла.");
                }

                string knd = model["KND"];
                string version = model["VersForm"];

                IMetadataProvider metaDaProvider = InternalInterfaceProvider.GetFromSingleton<IMetadataProvider>();

                List<ReplacementInfo> replacementInfo = metaDaProvider.GetReplacerInfo(knd, version);

                // Each XPath is checked on its own, so every key in dataToReplace must be found
                // under each XPath, not just under one of them.
                foreach (ReplacementInfo r in replacementInfo)
                {
                    ReplaceElements(document, r.XPath, dataToReplace);
                }

                document.Save(outputFileContent);
            }
            catch (FormNotSupportedException)
            {
                // Unsupported-form errors pass through unlogged, while every other exception is
                // logged with its message and rethrown unchanged.
                throw;
            }
            catch (Exception ex)
            {
                Logger.LogError("Ошибка при работе метода [ReplaceFileElements] [" + ex.Message + "]");
                throw;
            }
        }

        private static void CheckInputParams(string fileName, Stream inputFileContent, Stream outputFileContent, Dictionary<string, string> dataToReplace)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("Передано пустое имя файла!");
            }

            string extension = Path.GetExtension(fileName);

            // Only a missing extension or .txt in any letter case is rejected: "a.TXT" and "a"
            // throw, while "a.xml" passes.
            if (string.IsNullOrEmpty(extension) || string.Equals(extension, ".txt", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Поддерживаются только файлы с именами [*.xml]!");
            }

            if (!inputFileContent.CanRead)
            {
                throw new ArgumentException("Входной поток данных необходимо иметь возможность читать!");
            }

            if (!outputFileContent.CanWrite)
            {
                throw new ArgumentException("Выходной поток данных необходимо иметь возможность записывать!");
            }

            if (dataToReplace == null || dataToReplace.Count == 0)
            {
                throw new ArgumentException("Данные для замены переданы пустые!");
            }
        }

        /// <summary>
        /// Replaces by current value: a node selected by path whose value equals a key gets that
        /// key's mapped value, so with {"old": "new"}, &lt;x&gt;old&lt;/x&gt; becomes
        /// &lt;x&gt;new&lt;/x&gt; while &lt;x&gt;other&lt;/x&gt; is left alone.
        /// </summary>
        private void ReplaceElements(XDocument document, string path, IDictionary<string, string> replaceData)
        {
            var replacedValues = new List<string>();

            // The path must select nodes; an XPath yielding a number, string or boolean makes this
            // cast throw InvalidCastException.
            foreach (object obj in (IEnumerable<object>)document.XPathEvaluate(path))
            {
                if (obj == null)
                {
                    continue;
                }

                switch (obj)
                {
                    case XElement element:
                    {
                        // The original value is recorded before being overwritten, because that
                        // value is the key the final check looks for.
                        if (replaceData.TryGetValue(element.Value, out var newValue))
                        {
                            replacedValues.Add(element.Value);
                            element.Value = newValue;
                        }

                        continue;
                    }
                    case XAttribute attribute:
                    {
                        if (replaceData.TryGetValue(attribute.Value, out var newAttributeValue))
                        {
                             replacedValues.Add(attribute.Value);
                             attribute.Value = newAttributeValue;
                        }

                        break;
                    }
                }
            }

            // Any key never matched under this path throws with the keys listed, so keys {a, b}
            // with only a found reports "b"; by then the document may already be partly changed.
            var missingKeys = replaceData.Keys.Distinct().Except(replacedValues.Distinct()).ToList();
            if (missingKeys.Any())
            {
                throw new ArgumentException("На вход было передано больше значений которые не найдены в файле:[" + string.Join(",", missingKeys) + "]");
            }
        }
    }
}
