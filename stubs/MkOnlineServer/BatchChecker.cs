// Stand-in for the MK-Online service's checker: reads the batch zip that 051_OnMkBatchCreationLite builds
// (batch_desc.json plus the documents sent inside the zip; documents sent through the content storage are taken from
// there), checks every document that is not ignored by the kind its file name declares (.xml: well-formed XML whose
// ИдФайл, where given, is the file's name; .txt: plain text; one that the client sends no content for, by its rule
// for kinds that are not checked, is listed unchecked) and answers with the protocol and the dictionaries of
// OnlineMkResultDto (195): per document its main flag, the codes the batch declared for it, the КНД found and each error.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;
using OnlineMK.Models.Common;
using OnlineMK.Models.Common.Constants;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Common.Enum;
using OnlineMK.Models.Out;
using OnlineMK.Models.Out.Dict;

namespace MkOnlineServer
{
    internal static class BatchChecker
    {
        public const string Version = "1";

        static BatchChecker() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        /// <summary>
        /// Throws InvalidDataException when the body is no batch zip with a readable description of documents.
        /// </summary>
        public static string Check(Stream zip, Func<string, byte[]> storedContent)
        {
            zip.Position = 0;
            using var archive = new ZipArchive(zip, ZipArchiveMode.Read);
            var descEntry = archive.GetEntry(FileNames.BathDescFile)
                            ?? throw new InvalidDataException(FileNames.BathDescFile + " is not in the batch");
            Batch batch;
            try
            {
                using var desc = descEntry.Open();
                batch = JsonSerializer.Deserialize<Batch>(desc);
            }
            catch (JsonException e)
            {
                throw new InvalidDataException(FileNames.BathDescFile + " is not readable: " + e.Message);
            }
            if (batch?.Documents == null || batch.Documents.Count == 0)
                throw new InvalidDataException("The batch describes no documents");

            var result = new OnlineMkResultDto { CheckResult = new CheckResult(), Dictionaries = new List<Dictionary>() };
            var protocol = new List<string>();
            foreach (var document in batch.Documents.Where(q => !q.IsIgnored))
            {
                var pairs = new List<DictionaryPair> { Pair("fc_is_main_doc", document.IsMain ? "true" : "false") };
                var declared = document.IdentificationDocInfo;
                if (declared != null)
                {
                    AddIfSet(pairs, "fc_department_code", declared.DepartmentTypeCode);
                    AddIfSet(pairs, "fc_doccirctype", declared.DocCircTypeCode);
                    AddIfSet(pairs, "fc_transaction_type", declared.TransactionTypeCode);
                    AddIfSet(pairs, "fc_doctype", declared.DocTypeCode);
                }

                var content = document.DocumentProviderType switch
                {
                    SourceFileProviderType.Zip => Read(archive.GetEntry(document.FileName)),
                    SourceFileProviderType.MitaTro => storedContent(document.SourceOfFileToCheck),
                    _ => null
                };
                string error = null;
                if (content == null && document.DocumentProviderType != SourceFileProviderType.None)
                {
                    result.HasTechnicalError = true;
                    error = "The document's content was not received";
                }
                else if (content != null)
                {
                    error = CheckKind(document.FileName, content, pairs);
                }
                if (error != null)
                {
                    pairs.Add(Pair("error", error));
                    protocol.Add(document.FileName + ": " + error);
                }
                result.Dictionaries.Add(new Dictionary { Name = document.FileName, Dictionaries = pairs });
            }

            var main = batch.Documents.FirstOrDefault(q => q.IsMain && !q.IsIgnored);
            result.Dictionaries.Add(new Dictionary
            {
                Name = "mainDictionary",
                Dictionaries = result.Dictionaries.FirstOrDefault(q => q.Name == main?.FileName)?.Dictionaries.ToList() ?? new List<DictionaryPair>()
            });
            result.CheckResult.Protocol = protocol.Count == 0 ? "No errors found" : string.Join(Environment.NewLine, protocol);
            result.CheckResult.CheckersProtocols = new List<CheckerProtocol> { new() { Checker = "xml", Protocol = result.CheckResult.Protocol } };
            result.EnableCache = !result.HasTechnicalError;
            return JsonSerializer.Serialize(result);
        }

        /// <summary>
        /// Null when the document is of its declared kind; what the extraction finds goes into pairs.
        /// </summary>
        private static string CheckKind(string fileName, byte[] content, List<DictionaryPair> pairs)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".txt":
                    return null;
                case ".xml":
                    XDocument xml;
                    try
                    {
                        using var reader = XmlReader.Create(new MemoryStream(content), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit });
                        xml = XDocument.Load(reader);
                    }
                    catch (XmlException e)
                    {
                        return "Not well-formed XML: " + e.Message;
                    }
                    var knd = xml.Descendants().Select(q => q.Attribute("КНД")?.Value).FirstOrDefault(q => q != null);
                    if (knd != null) pairs.Add(Pair("fc_knd", knd));
                    var fileId = xml.Root.Attribute("ИдФайл")?.Value;
                    return fileId == null || fileId == Path.GetFileNameWithoutExtension(fileName)
                        ? null
                        : $"ИдФайл [{fileId}] is not the file's name";
                default:
                    return "Documents of this kind are not checked";
            }
        }

        private static byte[] Read(ZipArchiveEntry entry)
        {
            if (entry == null) return null;
            using var stream = entry.Open();
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        private static void AddIfSet(List<DictionaryPair> pairs, string key, int? value)
        {
            if (value.HasValue) pairs.Add(Pair(key, value.Value.ToString()));
        }

        private static DictionaryPair Pair(string key, string value) => new() { Key = key, Value = value };
    }
}
