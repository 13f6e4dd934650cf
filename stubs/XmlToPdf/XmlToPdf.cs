// Stand-in for the XmlToPdf print-form renderer (not in the tree) with the members that 073_XmlToPdfControlledDeals and
// 078_XmlToPdfNds2015 call. It draws no print form: it writes the input XML's elements, attributes and values as
// indented text lines onto A4 pages with PDFsharp, splits the pages into files of at most the page limit, and asks the
// caller for each file's name and reports progress through the caller's delegates. The renderer's own options
// (form version, JSON links, FSUR stamp, blank pages, output folder) change nothing here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.WPFonts;

namespace XmlToPdf
{
    /// <summary>Page <paramref name="step"/> of <paramref name="steps"/> is laid out.</summary>
    public delegate void UpdateProgress(int step, int steps);

    /// <summary>File <paramref name="step"/> of <paramref name="steps"/> is about to be saved.</summary>
    public delegate void UpdateProgressFiles(int step, int steps);

    /// <summary>
    /// The name of file <paramref name="fileNumber"/> of <paramref name="totalFiles"/>; <paramref name="page"/> is the
    /// page after its last one. An empty name means the file cannot be written.
    /// </summary>
    public delegate string GetNextOutputFilename(int page, int limit, int fileNumber, int totalFiles);

    public delegate void ReportError(string errorMsg);

    public interface IXmlToPdf
    {
        void Convert(string inputFile, string outputFile, UpdateProgress updateProgress, GetNextOutputFilename getNextOutputFilename,
            int limit, UpdateProgressFiles updateProgressFiles, ReportError reportError, bool jsonUrl, bool isNeedInjectFSUR,
            bool removeGarantBlank, string outputFilesDirectory);
    }

    /// <summary>NDS-2015 VAT return: any failure goes to the error delegate.</summary>
    public class Nds2015 : IXmlToPdf
    {
        public void Convert(string inputFile, string outputFile, UpdateProgress updateProgress, GetNextOutputFilename getNextOutputFilename,
            int limit, UpdateProgressFiles updateProgressFiles, ReportError reportError, bool jsonUrl, bool isNeedInjectFSUR,
            bool removeGarantBlank, string outputFilesDirectory)
        {
            try
            {
                TextPdf.Write(inputFile, updateProgress, getNextOutputFilename, limit, updateProgressFiles, true);
            }
            catch (Exception e)
            {
                reportError(e.Message);
            }
        }
    }

    /// <summary>Controlled-deals notice: a failure is thrown to the caller.</summary>
    public class ControlledDeals
    {
        public void visualizeControlledDeals(string inputFile, string outputFile, UpdateProgress progress, GetNextOutputFilename nextFilename,
            int pageLimit, UpdateProgressFiles progressFiles, bool shouldSplit, string version)
        {
            TextPdf.Write(inputFile, progress, nextFilename, pageLimit, progressFiles, shouldSplit);
        }
    }

    internal static class TextPdf
    {
        private const string FontFamily = "SegoeWP";
        private const double FontSize = 10, Margin = 40, A4Height = 842;
        private const int LineLength = 100;

        internal static void Write(string inputFile, UpdateProgress progress, GetNextOutputFilename nextFilename, int limit,
            UpdateProgressFiles progressFiles, bool split)
        {
            var lines = new List<string>();
            AddLines(XDocument.Load(inputFile).Root, 0, lines);

            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new ShippedFontResolver();
            var font = new XFont(FontFamily, FontSize);
            var linesPerPage = (int)((A4Height - 2 * Margin) / font.GetHeight());

            var pageCount = (lines.Count + linesPerPage - 1) / linesPerPage;
            var pages = new List<List<string>>();
            for (var i = 0; i < lines.Count; i += linesPerPage)
            {
                pages.Add(lines.Skip(i).Take(linesPerPage).ToList());
                progress?.Invoke(pages.Count, pageCount);
            }

            var pagesPerFile = split && limit > 0 ? limit : pages.Count;
            var totalFiles = (pages.Count + pagesPerFile - 1) / pagesPerFile;
            for (var fileNumber = 1; fileNumber <= totalFiles; fileNumber++)
            {
                var filePages = pages.Skip((fileNumber - 1) * pagesPerFile).Take(pagesPerFile).ToList();
                progressFiles?.Invoke(fileNumber, totalFiles);
                var fileName = nextFilename((fileNumber - 1) * pagesPerFile + filePages.Count + 1, pagesPerFile, fileNumber, totalFiles);
                if (string.IsNullOrEmpty(fileName))
                    throw new IOException($"No output file name for file {fileNumber} of {totalFiles}");

                using var document = new PdfDocument();
                foreach (var pageLines in filePages)
                {
                    var page = document.AddPage();
                    page.Size = PdfSharp.PageSize.A4;
                    using var gfx = XGraphics.FromPdfPage(page);
                    for (var i = 0; i < pageLines.Count; i++)
                        gfx.DrawString(pageLines[i], font, XBrushes.Black, Margin, Margin + (i + 1) * font.GetHeight());
                }
                document.Save(fileName);
            }
        }

        /// <summary>One line per element (its text where it has no child elements), one per attribute, wrapped.</summary>
        private static void AddLines(XElement element, int depth, List<string> lines)
        {
            var indent = new string(' ', depth * 2);
            var text = element.HasElements ? string.Empty : " " + element.Value.Trim();
            AddWrapped(indent + element.Name.LocalName + ":" + text, lines);
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
                AddWrapped(indent + "  @" + attribute.Name.LocalName + " = " + attribute.Value, lines);
            foreach (var child in element.Elements())
                AddLines(child, depth + 1, lines);
        }

        private static void AddWrapped(string line, List<string> lines)
        {
            for (var i = 0; i < line.Length; i += LineLength)
                lines.Add(line.Substring(i, Math.Min(LineLength, line.Length - i)));
        }
    }

    /// <summary>PDFsharp's core build finds no system fonts here: this hands it the Segoe WP font that PDFsharp ships.</summary>
    internal class ShippedFontResolver : IFontResolver
    {
        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) => new FontResolverInfo("SegoeWP");

        public byte[] GetFont(string faceName) => FontDataHelper.SegoeWP;
    }
}
