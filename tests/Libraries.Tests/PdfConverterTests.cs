/*
 * Writes a 120-row HTML table in code page 1251 to a temp file and converts it with
 * Converter.ConvertHtmlToPdf. The PDF must appear beside the input, run to more than one page, be
 * A4 wide, and keep a row's two cells apart in the extracted text. A missing input returns null.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using NUnit.Framework;
using PdfConverter;
using PdfSharp.Pdf.IO;

namespace Libraries.Tests
{
    public class PdfConverterTests
    {
        /// <summary>
        /// Path of the HTML input; the PDF is expected at the same path plus .pdf, and TearDown
        /// deletes both.
        /// </summary>
        private string _html;

        [SetUp]
        public void SetUp()
        {
            // The host registers the code pages at its start, as 119 does.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _html = Path.Combine(Path.GetTempPath(), "pdfconverter-" + Guid.NewGuid() + ".html");
        }

        [TearDown]
        public void TearDown()
        {
            File.Delete(_html);
            File.Delete(_html + ".pdf");
        }

        [Test]
        public void HtmlFileIsWrittenBesideItAsPdf()
        {
            // 120 rows are enough to spill past one page; &nbsp; must come out as U+00A0 in the
            // extracted text.
            var rows = string.Concat(Enumerable.Range(1, 120).Select(i => $"<tr><td>Строка {i}</td><td>сумма&nbsp;{i * 100}</td></tr>"));
            File.WriteAllText(_html, $"<html><body><h1>Отчёт</h1><table>{rows}</table></body></html>", Encoding.GetEncoding(1251));

            var pdf = Converter.ConvertHtmlToPdf(_html);

            Assert.AreEqual(_html + ".pdf", pdf);
            using var document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
            Assert.Greater(document.PageCount, 1);
            // 595 points is the width of an A4 page.
            Assert.AreEqual(595, (int)document.Pages[0].Width.Point, "A4");
            using var text = UglyToad.PdfPig.PdfDocument.Open(pdf);
            StringAssert.Contains("Строка 1 сумма\u00a0100", text.GetPage(1).Text, "a row's cells stay apart");
        }

        [Test]
        public void MissingFileGivesNull()
        {
            Assert.IsNull(Converter.ConvertHtmlToPdf(_html));
        }
    }
}
