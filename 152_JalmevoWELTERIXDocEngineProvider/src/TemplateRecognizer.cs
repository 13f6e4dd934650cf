/*
 * Maps an incoming document to a template archive name built from a KND code and a format version.
 * The file name is tried first through FileNameIdentificateManager, unless
 * ForceUseFileBodyForIdentificationScope is active. If that gives no complete pair, the extension
 * decides whether the body is parsed as XML or as text. A document with any other extension is
 * parsed only when its body itself looks like XML. Body parsing goes through
 * KndVersionIdentificateManager, whose static parameters are set from two cached app settings
 * before every call. The same settings also shape the importer options handed to the base class.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Jalmevo.WELTERIX.KndVersionIdentification;
using RalleTro.WELTERIX.DocEngine.Transformation;
using RalleTro.WELTERIX.DocEngine.Transformation.FnsTxt;
using RalleTro.WELTERIX.DocEngine.Transformation.TemplateRecognition;

namespace Jalmevo.WELTERIX.DocEngineProviders
{
    public class TemplateRecognizer : TextTemplateRecognizerBase
    {
        private const string RemoveNamespaceConfigParam = "WELTERIX.DocEngine.Transformation.FnsXml.RemoveNamespacesFromXml";
        private const string TryFixWrongFnsEncodingConfigParam = "WELTERIX.DocEngine.Transformation.FnsXml.TryFixWrongFnsEncoding";
        /// <summary>
        /// Matches a trailing .txt, or a dot followed by exactly three digits, ignoring case; such
        /// names are treated as text documents without sniffing the body.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex TxtExtensionRegex = new System.Text.RegularExpressions.Regex("(\\.txt$)|(\\.\\d\\d\\d$)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        /// <summary>
        /// Holds the parsed namespace mode after the first read; null means the setting has not
        /// been read yet.
        /// </summary>
        private static System.Nullable<Jalmevo.WELTERIX.KndVersionIdentification.NamespaceManagerMode> _namespaceManagerMode;
        /// <summary>
        /// Read from config once and cached. A missing or unparsable setting gives
        /// Classic; true adds matching without namespaces (Both).
        /// </summary>
        private static Jalmevo.WELTERIX.KndVersionIdentification.NamespaceManagerMode NamespaceManagerMode
        {
            get
            {
                if (_namespaceManagerMode.HasValue) return _namespaceManagerMode.Value;
                // TryParse fails on a missing key, which comes back as null, so only a parsable
                // true selects Both.
                var b = bool.TryParse(System.Configuration.ConfigurationManager.AppSettings[RemoveNamespaceConfigParam], out var result);
                _namespaceManagerMode = b && result ? Jalmevo.WELTERIX.KndVersionIdentification.NamespaceManagerMode.Both : Jalmevo.WELTERIX.KndVersionIdentification.NamespaceManagerMode.Classic;
                return _namespaceManagerMode.Value;
            }
        }

        /// <summary>
        /// Reads the encoding-fix setting on the first use of Value; anything but a parsable true
        /// gives false.
        /// </summary>
        private static System.Lazy<bool> TryFixWrongFnsEncoding
            = new System.Lazy<bool>(() =>
        {
            var b = bool.TryParse(System.Configuration.ConfigurationManager.AppSettings[TryFixWrongFnsEncodingConfigParam], out var result);
            return b && result;
        });

        protected override RalleTro.WELTERIX.DocEngine.Transformation.TextImporterOptions GetImporterOptions(string templateHandle)
        {
            var result = base.GetImporterOptions(templateHandle);
            // Namespace support on the importer follows the same cached mode that is handed to
            // KndVersionIdentificateManager, so one setting drives both.
            result.FullXmlNamespacesSupport = Jalmevo.WELTERIX.KndVersionIdentification.NamespaceManagerModeExtensions.IsAdvanced(NamespaceManagerMode);
            result.TryFixWrongFnsEncoding = TryFixWrongFnsEncoding.Value;

            // Replaces whatever list the base options held with a single node that copies the
            // Файл/ВерсПрог path into the document's InitialProgramVersion path.
            result.AdditionalImportNodes = new System.Collections.Generic.List<RalleTro.WELTERIX.DocEngine.Transformation.TextImporterOptions.AdditionalImportNode> {
                new RalleTro.WELTERIX.DocEngine.Transformation.TextImporterOptions.AdditionalImportNode {
                    SourcePath = "Файл/ВерсПрог",
                    TargetPath = RalleTro.WELTERIX.Common.DocumentPathes.InitialProgramVersion
                }
            };

            return result;
        }

        protected override string GetTemplateHandle(string fileName, byte[] documentImage)
        {
            string knd = null;
            string version = null;
            // An empty name or an active force-body scope skips the name lookup and goes straight
            // to body parsing.
            if (!string.IsNullOrEmpty(fileName) && !Jalmevo.WELTERIX.KndVersionIdentification.ForceUseFileBodyForIdentificationScope.IsScopeActive)
            {
                var value = Jalmevo.WELTERIX.KndVersionIdentification.FileNameIdentificateManager.GetInstance().GetKndVersion(fileName);
                if (value != null)
                {
                    knd = value.Item1;
                    version = value.Item2;
                }
            }
            // если не получилось идентифицировать по имени
            if (!IsValidResult(knd, version))
            {
                // Path.GetExtension gives null for a null name, so such a document falls into the
                // body XML check below.
                var extension = Path.GetExtension(fileName);

                bool xml = false;
                var isTxt = extension != null && TxtExtensionRegex.IsMatch(extension);
                var isXml = string.Equals(".xml", extension, StringComparison.OrdinalIgnoreCase);

                // если расширение указывает на возможность принадлежности документа какому-то из форматов, поддерживаемых провайдером,
                // то не нужно проводить дополнительных проверок - можно сразу приступать к идентификации 
                // ВНИМАНИЕ! при добавлении нового формата обязательно убедиться, что расширение попадает под данную проверку
                //   и новый идентификатор будет вызван!
                if (!(isXml || isTxt))
                {
                    // For an unlisted extension such as report.bin, the body must look like XML or
                    // the document gets an empty handle; a name like report.001 skips this check
                    // and is parsed as text.
                    xml = Jalmevo.WELTERIX.KndVersionIdentification.IdentificationUtils.IsXml(documentImage);
                    if (!xml) return string.Empty;
                }

                // After this, xml is true for .xml names and for sniffed XML bodies, and false
                // only for .txt and three-digit extensions.
                xml |= isXml;

                GetTemplateNameAndVersion(documentImage, xml, out knd, out version);
            }

            // Body parsing can still leave either value null, which ends as an empty handle rather
            // than an exception.
            if (!IsValidResult(knd, version))
                return string.Empty;
            return GetTemplateHandle(knd, version);
        }

        private bool IsValidResult(string knd, string version)
        {
            return !string.IsNullOrEmpty(knd) && !string.IsNullOrEmpty(version);
        }

        protected virtual string GetTemplateHandle(string templateName, string version)
        {
            // For example, templateName X and version 5.01 give X_5.01.zip; overrides can change
            // this naming.
            return $"{templateName}_{version}.zip";
        }

        public static void GetTemplateNameAndVersion(byte[] fileBody, bool isXml, out string resultKND, out string resultFormatVersion)
        {
            resultKND = null;
            resultFormatVersion = null;

            Jalmevo.WELTERIX.KndVersionIdentification.KndVersionIdentificateManager.DocumentStructure documentInfo;
            try
            {
                // These static parameters are shared by every caller of the manager, so they are
                // set right before each GetDocumentStructure call to match the current settings.
                Jalmevo.WELTERIX.KndVersionIdentification.KndVersionIdentificateManager.NamespaceManagerModeParam = NamespaceManagerMode;
                Jalmevo.WELTERIX.KndVersionIdentification.KndVersionIdentificateManager.TryFixWrongFnsEncodingParam = TryFixWrongFnsEncoding.Value;
                documentInfo = Jalmevo.WELTERIX.KndVersionIdentification.KndVersionIdentificateManager.Instance.GetDocumentStructure(fileBody, isXml);
            }
            catch (System.Exception d)
            {
                // Any failure during parsing surfaces as TemplateNotRecognizedException carrying
                // only the original message.
                throw new RalleTro.WELTERIX.DocEngine.Transformation.TemplateRecognition.TemplateNotRecognizedException(d.Message);
            }

            // Each early return leaves both outputs null, which callers treat as not recognized;
            // KND and VersForm must both be non-empty to give a result.
            if (documentInfo == null || documentInfo.Definition == null) return;

            var kndCode = documentInfo.GetParamValue("KND");
            if (string.IsNullOrEmpty(kndCode)) return;

            var version = documentInfo.GetParamValue("VersForm");
            if (string.IsNullOrEmpty(version)) return;

            resultKND = kndCode;
            resultFormatVersion = version;
        }
    }
}
