// Stand-in for the form engine's transformation contracts (RalleTro.WELTERIX.DocEngine.Transformation), which are not
// in the tree: the recognizer bases that 152's recognizers derive from, with the members that they override or call,
// the importer options they fill and the exception they throw. The engine's recognition and import are not rebuilt.
using System;
using System.Collections.Generic;
using System.IO;

namespace RalleTro.WELTERIX.DocEngine.Transformation
{
    public class TextImporterOptions
    {
        public bool FullXmlNamespacesSupport { get; set; }

        public bool TryFixWrongFnsEncoding { get; set; }

        public List<AdditionalImportNode> AdditionalImportNodes { get; set; } = new List<AdditionalImportNode>();

        /// <summary>
        /// A value that the import copies from the file into the document.
        /// </summary>
        public class AdditionalImportNode
        {
            public string SourcePath { get; set; }

            public string TargetPath { get; set; }
        }
    }
}

namespace RalleTro.WELTERIX.DocEngine.Transformation.TemplateRecognition
{
    public class TemplateNotRecognizedException : Exception
    {
        public TemplateNotRecognizedException(string message) : base(message)
        {
        }
    }
}

namespace RalleTro.WELTERIX.DocEngine.Transformation.FnsTxt
{
    /// <summary>
    /// The engine's recognizer of FNS text and XML reports: a report's template is named by GetTemplateHandle, and its
    /// import is set up by GetImporterOptions.
    /// </summary>
    public abstract class TextTemplateRecognizerBase
    {
        protected abstract string GetTemplateHandle(string fileName, byte[] documentImage);

        protected virtual TextImporterOptions GetImporterOptions(string templateHandle)
        {
            return new TextImporterOptions();
        }
    }
}

namespace RalleTro.WELTERIX.DocEngine.Transformation.Excel.Recognizer
{
    /// <summary>
    /// The engine's recognizer of Excel reports, which reads its rules from GetIdentificateStream.
    /// </summary>
    public abstract class ExcelTemplateRecognizer
    {
        public abstract Stream GetIdentificateStream();
    }
}
