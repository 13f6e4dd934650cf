/*
 * Describes one validation finding: the source rule, whether it is mandatory, the message and
 * clauses, and whether it is a format error. It also records where in the report the finding sits,
 * by section, row, specifics and column. GetFullAddress builds a readable location from those
 * fields, and GetailedMessage prefixes that location to the message only for format errors.
 */
using System.Text;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace RenbeTor
{
    [System.Serializable]
    public class ReportValidationError
    {
        public string SourceName { get; protected set; }
        public bool IsMandatory { get; protected set; }
        public string ErrorMessage { get; protected set; }
        public string RuleClause { get; protected set; }
        public string ConditionClause { get; protected set; }
        public string PeriodClause { get; protected set; }
        public bool FormatError { get; protected set; }
        /// <summary>
        /// Раздел ЭВФ, в котором была обнаружена ошибка
        /// </summary>
        public int Section { get; set; }
        /// <summary>
        /// Строка ЭВФ, в которой была обнаружена ошибка
        /// </summary>
        public int? Row { get; set; }
        /// <summary>
        /// Специфики строки, в которой была обнаружена ошибка
        /// </summary>
        public SpecificData[] Specifics { get; set; }
        /// <summary>
        /// Графа, в которой была обнаружена ошибка
        /// </summary>
        public string Column { get; set; }
        public double? Left { get; set; }
        public double? Right { get; set; }
        public double? Delta { get; set; }

        public ReportValidationError(string sourceName, bool isMandatory, string errorMessage, string ruleClause, string conditionClause, string periodClause, bool isFormat)
        {
            SourceName = sourceName;
            IsMandatory = isMandatory;
            ErrorMessage = errorMessage;
            RuleClause = ruleClause;
            ConditionClause = conditionClause;
            PeriodClause = periodClause;
            FormatError = isFormat;
        }
        /// <summary>
        /// ConditionClause and PeriodClause stay null here. Section, Row and Column are set
        /// afterwards through their public setters.
        /// </summary>
        public ReportValidationError(string sourceName, bool isMandatory, string errorMessage, string ruleClause, bool isFormat)
        {
            SourceName = sourceName;
            IsMandatory = isMandatory;
            ErrorMessage = errorMessage;
            RuleClause = ruleClause;
            FormatError = isFormat;
        }
        public ReportValidationError()
        {
        }
        /// <summary>
        /// The section is always written, while row and column are added only when present. For
        /// example, Section 2, Row 5 and Column "7" give "Раздел 2, Строка 5, Графа 7". With no row
        /// and an empty column the result is just "Раздел 2".
        /// </summary>
        public string GetFullAddress()
        {
            var result = new StringBuilder();
            result.AppendFormat("Раздел {0}", Section);
            if (Row.HasValue)
                result.AppendFormat(", Строка {0}", Row.Value);
            if (!string.IsNullOrEmpty(Column))
                result.AppendFormat(", Графа {0}", Column);
            return result.ToString();
        }

        /// <summary>
        /// Errors that are not format errors return ErrorMessage unchanged, without the address.
        /// </summary>
        public string GetailedMessage()
        {
            if (FormatError)
                return "Ошибка в документе по адресу: '" + GetFullAddress() + "' - " + ErrorMessage;
            else return ErrorMessage;
        }
    }
}
