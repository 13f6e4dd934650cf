/*
 * Reads an HTML file, renders it to an A4 PDF with a margin of 20, saves it beside the input and
 * returns its path, or null on failure.
 */
using System;
using PdfSharp;
using PdfSharp.Pdf;
using TheArtOfDev.HtmlRenderer.PdfSharp;
using System.IO;
using System.Text;

namespace PdfConverter
{
    public static class Converter
    {
        public static string ConvertHtmlToPdf(string htmlFilePath)
        {
            
            try
            {
                string htmlStringToConvert;
                // The bytes are decoded as code page 1251, whatever charset the HTML itself
                // declares.
                htmlStringToConvert = File.ReadAllText(htmlFilePath, Encoding.GetEncoding(1251));
                PdfDocument pdf = PdfGenerator.GeneratePdf(htmlStringToConvert, PageSize.A4, 20);
                // The suffix is appended to the full name, so "a.html" becomes "a.html.pdf".
                string outFile = htmlFilePath + ".pdf";
                pdf.Save(outFile);
                return outFile;
            }
            catch (Exception)
            {
                // Any exception, such as a missing file or a render or save error, is discarded,
                // so callers must check for null.
                return null;
            }
            

        }
    }
}
