/*
 * Plugs the shared identification stream from ExcelIdentificateStreamResolver into the base Excel
 * template recognizer, so Excel documents are recognized against it.
 */
using System.IO;
using RalleTro.WELTERIX.DocEngine.Transformation.Excel.Recognizer;
using Jalmevo.WELTERIX.KndVersionIdentification;

namespace Jalmevo.WELTERIX.DocEngineProviders
{
    public class ExcelTemplateRecognizer : RalleTro.WELTERIX.DocEngine.Transformation.Excel.Recognizer.ExcelTemplateRecognizer
    {
        public override System.IO.Stream GetIdentificateStream() {
            return ExcelIdentificateStreamResolver.GetIdentificateStream();
        }
    }
}
