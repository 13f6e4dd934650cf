// Stand-in for PdfGenerator of the HTML renderer HtmlRenderer.PdfSharp (not served). A renderer is not rebuilt here: the
// HTML's text (tags dropped, block elements as line breaks, table cells apart, entities decoded) is set line by line, wrapped at the page's
// width, on pages of the given size inside the given margin, in the Segoe WP font that PDFsharp ships.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.WPFonts;

namespace TheArtOfDev.HtmlRenderer.PdfSharp
{
    public static class PdfGenerator
    {
        private const double FontSize = 10;

        public static PdfDocument GeneratePdf(string html, PageSize pageSize, int margin = 20)
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new ShippedFontResolver();
            var font = new XFont(ShippedFontResolver.Family, FontSize);
            var document = new PdfDocument();
            var graphics = NewPage(document, pageSize);
            var width = graphics.PageSize.Width - 2 * margin;
            var measure = XGraphics.CreateMeasureContext(graphics.PageSize, XGraphicsUnit.Point, XPageDirection.Downwards);
            double y = margin;
            foreach (var paragraph in Text(html).Split('\n'))
            {
                foreach (var line in Wrap(measure, paragraph, font, width))
                {
                    if (y + font.Height > graphics.PageSize.Height - margin)
                    {
                        graphics.Dispose();
                        graphics = NewPage(document, pageSize);
                        y = margin;
                    }
                    graphics.DrawString(line, font, XBrushes.Black, new XRect(margin, y, width, font.Height), XStringFormats.TopLeft);
                    y += font.Height;
                }
            }
            graphics.Dispose();
            return document;
        }

        private static XGraphics NewPage(PdfDocument document, PageSize pageSize)
        {
            var page = document.AddPage();
            page.Size = pageSize;
            return XGraphics.FromPdfPage(page);
        }

        /// <summary>
        /// The text a reader sees: script and style dropped, line breaks at block elements, white space folded.
        /// </summary>
        private static string Text(string html)
        {
            var text = Regex.Replace(html ?? "", @"<(script|style|head)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<(br|/?(p|div|tr|li|h[1-6]|table|ul|ol))\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</?t[dh]\b[^>]*>", " ", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            return Regex.Replace(text, @" *\n[\s]*", "\n").Trim();
        }

        private static IEnumerable<string> Wrap(XGraphics measure, string paragraph, XFont font, double width)
        {
            var line = "";
            foreach (var word in paragraph.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var longer = line.Length == 0 ? word : line + " " + word;
                if (line.Length > 0 && measure.MeasureString(longer, font).Width > width)
                {
                    yield return line;
                    line = word;
                }
                else
                    line = longer;
            }
            yield return line;
        }

        private sealed class ShippedFontResolver : IFontResolver
        {
            public const string Family = "Segoe WP";

            public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) =>
                new FontResolverInfo(bold ? "SegoeWPBold" : "SegoeWP");

            public byte[] GetFont(string faceName) =>
                faceName == "SegoeWPBold" ? FontDataHelper.SegoeWPBold : FontDataHelper.SegoeWP;
        }
    }
}
