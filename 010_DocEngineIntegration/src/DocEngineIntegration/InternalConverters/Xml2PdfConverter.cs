/*
 * Converts source files into one PDF in three stages that share state through two lists. Recognize
 * picks an importer for each file, Import runs each importer into a PDF export source, and Export
 * writes all of those sources to the result file. Import reads only what Recognize stored, and
 * Export reads only what Import stored, so the stages must run in that order. Progress is split
 * into equal parts, one per item. Recognition and transformation failures surface as a plain
 * Exception carrying the message text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RalleTro.WELTERIX.DocEngine;
using RalleTro.WELTERIX.DocEngine.Transformation;
using RalleTro.WELTERIX.DocEngine.Transformation.PDF;
using RalleTro.WELTERIX.DocEngine.Transformation.TemplateRecognition;
using Jalmevo.WELTERIX.DocEngine.Interaction.ProcessProgress;
using Jalmevo.WELTERIX.KndVersionIdentification;

namespace DocEngineIntegration.InternalConverters
{
    internal class Xml2PdfConverter : BaseConverter
    {
        #region ImporterData

        /// <summary>
        /// Pairs the importer chosen for a file with that file's export key, which is later passed
        /// to the PDF export source.
        /// </summary>
        internal class ImporterData
        {
            internal ImporterData(FileImporterBase importer, string exportKey)
            {
                Importer = importer;
                ExportKey = exportKey;
            }

            internal FileImporterBase Importer { get; private set; }
            internal String ExportKey { get; private set; }
        }

        #endregion

        protected override string EmittedFilesExtension
        {
            get { return "pdf"; }
        }

        /// <summary>
        /// Filled by Recognize with one entry per source file, in input order.
        /// </summary>
        private readonly List<ImporterData> _importers = new List<ImporterData>();
        /// <summary>
        /// Filled by Import in the same order as _importers; Export writes every entry.
        /// </summary>
        private readonly List<PdfExportSource> _pdfExportSourceList = new List<PdfExportSource>();

        protected override void Recognize(IEnumerable<KeyValuePair<string, FileContents>> contents,
            IProcessProgress processProgress)
        {
            // Reuses the input when it is already a list, and otherwise materializes it once, so
            // the count and the loop do not enumerate it twice.
            var contentList = contents as IList<KeyValuePair<string, FileContents>> ?? contents.ToList();
            var progressAggregator = new EqualProcessProgressAggregator(processProgress, contentList.Count());
            
            foreach (var contentItem in contentList)
            {
                var contentWithBom = AddBomForUtf8ContentWithoutBom(contentItem.Value.Body);

                ITemplateRecognizer recognizer = TemplateRecognizerFactory.Instance.GetProvider();
                try
                {
                    // The using block disposes the scope after recognition, even when
                    // RecognizeMulti throws.
                    using (new ForceUseFileBodyForIdentificationScope())
                    {
                        var recognizedImporters = recognizer.RecognizeMulti(contentItem.Key, contentWithBom,
                            progressAggregator.CreateProgressPart());
                        if (recognizedImporters == null || !recognizedImporters.Any())
                        {
                            throw new Exception(string.Format("Не удалось распознать формат файла {0}",
                                contentItem.Key));
                        }

                        // Only the first recognized importer is kept; any others are ignored.
                        var importer = recognizedImporters.First();

                        importer.SetAdditionalImportValues(
                            contentItem.Value.AdditionalValues.ToList());
                        _importers.Add(new ImporterData(importer, contentItem.Value.ExportKey));
                    }
                }
                catch (TemplateException templateException)
                {
                    // Rethrows as a plain Exception holding only the message, so the original
                    // exception type and stack trace are not carried along.
                    throw new Exception(templateException.Message);
                }
                catch (IncorrectMetaInfoException metaInfoException)
                {
                    throw new Exception(metaInfoException.Message);
                }
            }
        }

        protected override void Import(IProcessProgress processProgress)
        {
            var progressAggregator = new EqualProcessProgressAggregator(processProgress, _importers.Count());
            
            TransformationProtocol protocol;
            foreach (var importerData in _importers)
            {
                // The source is added before the protocol is checked, so after a failure the list
                // already holds the failing file's result.
                _pdfExportSourceList.Add(
                    new PdfExportSource(
                        importerData.Importer.Import(out protocol, progressAggregator.CreateProgressPart()),
                        importerData.ExportKey));
                ThrowProtocolException(protocol);
            }
        }

        protected override void Export(string resultFileName, IProcessProgress processProgress)
        {
            // When nothing was imported, the method returns without creating or overwriting the
            // result file.
            if (!_pdfExportSourceList.Any())
                return;
            // File.Create replaces an existing file, and the using block closes the stream even
            // when the protocol check throws.
            using (var stream = File.Create(resultFileName))
            {
                TransformationProtocol protocol = new TransformationProtocol();
                var exporter = new PdfExporter(true);
                exporter.Export(_pdfExportSourceList, stream, protocol, processProgress);
                ThrowProtocolException(protocol);
            }
        }

        private static void ThrowProtocolException(TransformationProtocol protocol)
        {
            if (protocol.Status == TransformationStatus.Error)
            {
                StringBuilder message = new StringBuilder();
                // Each error message goes on its own line of the exception text.
                foreach (var errMess in protocol.Errors)
                    message.AppendLine(errMess.MessageText);
                throw new Exception(message.ToString());
            }
        }

        /// <summary>
        /// Prepends the three-byte UTF-8 BOM when the bytes can be UTF-8 and do not already start
        /// with EF BB BF. For example, 10 bytes of UTF-8 without a BOM become 13, while content
        /// that fails CanBeUtf8 or already has the BOM is returned unchanged.
        /// </summary>
        private static byte[] AddBomForUtf8ContentWithoutBom(byte[] sourceContent)
        {
            if (!IdentificationUtils.CanBeUtf8(sourceContent))
                return sourceContent;
            if (sourceContent.Length >= 3 && sourceContent[0] == 0xEF && sourceContent[1] == 0xBB &&
                sourceContent[2] == 0xBF)
                return sourceContent;

            return Encoding.UTF8.GetPreamble().Concat(sourceContent).ToArray();
        }
    }
}
