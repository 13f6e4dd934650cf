/*
 * Collects validation errors and failed control numbers for one report and keeps an overall status
 * in step with the errors. Adding an error updates the status: a mandatory error sets NotValid,
 * and a non-mandatory one lifts anything below ValidWithWarnings up to it. Merging another result
 * keeps the higher of the two statuses. The result is written as a "validation" XML element
 * through its own WriteXml, with each error as a "control" element. Reading it back is not
 * supported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace RenbeTor
{
    [System.Serializable]
    [XmlRoot("validation")]
    public class ReportValidationResult : IXmlSerializable
    {
        public IEnumerable<ReportValidationError> Errors { get { return _errors; } }
        public List<string> FailedControls { get { return _failedControls; } }

        private List<ReportValidationError> _errors = new List<ReportValidationError>();
        private List<string> _failedControls = new List<string>();
        /// <summary>
        /// Есть ли в списке ошибок только ошибки формата
        /// </summary>
        public bool OnlyFormat
        {
            // An empty list gives true, because the loop returns false only at the first error
            // that is not a format error.
            get
            {
                foreach (var error in Errors)
                {
                    if (!error.FormatError)
                        return false;
                }
                return true;
            }
        }

        public string TemplateVersion { get; protected set; }
        /// <summary>
        /// Глобальный статус валидации, вычисляется по статусам (isMandatory) предупреждений и ошибок
        /// </summary>
        public ReportValidationStatus Status { get; protected set; }
        private readonly TemplateValidation _templateValidation;
        /// <summary>
        /// Этапы проверки, которые будут отражены в результате валидации
        /// По умолчанию выполняются все проверки
        /// </summary>
        public TemplateValidation TemplateValidation { get { return _templateValidation; } }

        /// <summary>
        /// A null or empty template version throws ArgumentNullException. The status starts as
        /// Valid.
        /// </summary>
        public ReportValidationResult(TemplateValidation validation, string templateVersion)
        {
            if (string.IsNullOrEmpty(templateVersion))
                throw new ArgumentNullException("templateVersion");
            Status = ReportValidationStatus.Valid;
            TemplateVersion = templateVersion;
            _templateValidation = validation;
        }

        /// <summary>
        /// TemplateVersion stays null and Status keeps its enum default. All check stages are
        /// reported.
        /// </summary>
        public ReportValidationResult()
        {
            _templateValidation = TemplateValidation.Always;
        }

        /// <summary>
        /// The comparison relies on the declared order of ReportValidationStatus. A warning raises
        /// a lower status to ValidWithWarnings and leaves a status at or above it unchanged.
        /// </summary>
        public void AddValidationError(ReportValidationError error)
        {
            if (error == null)
                throw new ArgumentNullException("error", "Не передана ошибка валидации контроля");
            _errors.Add(error);
            if (error.IsMandatory)
            {
                Status = ReportValidationStatus.NotValid;
            }
            else
                if (Status < ReportValidationStatus.ValidWithWarnings)
                    Status = ReportValidationStatus.ValidWithWarnings;
        }

        /// <summary>
        /// Only errors and status are merged, and the failed controls of the other result are not
        /// copied. Its errors skip AddValidationError, so the status comes straight from the other
        /// result's Status.
        /// </summary>
        public void AddRange(ReportValidationResult from)
        {
            _errors.AddRange(@from._errors);
            if (@from.Status > Status)
                Status = @from.Status;
        }

        public void AddFailedControl(string controlNumber)
        {
            _failedControls.Add(controlNumber);
        }

        /// <summary>
        /// The writer is disposed before the stream is rewound, so all output is flushed before
        /// XmlDocument loads it. Because the class implements IXmlSerializable, XmlSerializer calls
        /// WriteXml, and the root name comes from XmlRoot.
        /// </summary>
        public XmlDocument SerializeToXml()
        {
            var serializer = new XmlSerializer(GetType());

            var doc = new XmlDocument();
            using (var mem = new MemoryStream())
            {
                using (XmlWriter writer = System.Xml.XmlWriter.Create(mem))
                {
                    serializer.Serialize(writer, this);
                }
                mem.Seek(0, SeekOrigin.Begin);
                doc.Load(mem);
            }
            return doc;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Nullable values such as row, left, right and delta print as empty strings when they have
        /// no value. Mandatory errors are marked "+" and the others with a minus sign.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("status", Status.ToString());

            foreach (var error in Errors)
            {
                writer.WriteStartElement("control");
                writer.WriteAttributeString("code", error.SourceName);
                writer.WriteAttributeString("isMandatory", error.IsMandatory ? "+" : "−");
                writer.WriteAttributeString("name", error.ErrorMessage);
                writer.WriteAttributeString("ruleClause", error.RuleClause);
                writer.WriteAttributeString("conditionClause", error.ConditionClause);
                writer.WriteAttributeString("periodClause", error.PeriodClause);
                writer.WriteAttributeString("section", error.Section.ToString());
                writer.WriteAttributeString("row", error.Row.ToString());
                // Null specifics are written as an empty attribute. Empty values show as "-", e.g. values 01, empty, 3
                // give "01/-/3".
                writer.WriteAttributeString("specifics", error.Specifics == null ? string.Empty : string.Join("/", error.Specifics.Select(a => (!string.IsNullOrEmpty(a.Value) ? a.Value : "-")).ToArray()));
                writer.WriteAttributeString("column", error.Column);
                writer.WriteAttributeString("left", error.Left.ToString());
                writer.WriteAttributeString("right", error.Right.ToString());
                writer.WriteAttributeString("delta", error.Delta.ToString());
                writer.WriteEndElement();
            }
        }
    }
}
