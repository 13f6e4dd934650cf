/*
 * Describes one control check of a form: rule, condition and period clauses plus precision,
 * allowed fault and severity, all read from XML attributes. EnsureControlExpressionIsInited
 * compiles the check once into a Control object, and Run executes it against a report.
 * LoadCustomErrors builds the user-facing Error text from the cyrovel configuration, which needs
 * OwnerTemplate assigned through UpdateInternalLinks.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace RenbeTor
{
    /// <summary>
    /// Контрольное соотношение.
    /// </summary>
    
    public class TemplateControl
    {
        /// <summary>
        /// Not in the XML; UpdateInternalLinks assigns it, and LoadCustomErrors reads the form code
        /// through it.
        /// </summary>
        [XmlIgnore]
        public Template OwnerTemplate { get; set; }

        /// <summary>
        /// Идентификатор контрольного соотношения.
        /// </summary>
        [XmlAttribute("id")]
        public int Id { get; set; }

        /// <summary>
        /// Имя.
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Условие.
        /// </summary>
        [XmlAttribute("condition")]
        public string ConditionClause { get; set; }

        /// <summary>
        /// Правило.
        /// </summary>
        [XmlAttribute("rule")]
        public string RuleClause { get; set; }

        /// <summary>
        /// Содержит выражение определения необходимости выполнения проверки в зависимости от периода формирования отчетности
        /// </summary>
        [XmlAttribute("periodClause")]
        public string PeriodClause { get; set; }

        /// <summary>
        /// Точность, с которой должно производиться сравнение.
        /// </summary>
        [XmlAttribute("precision")]
        [System.ComponentModel.DefaultValue("2")]
        public string Precision { get; set; }

        /// <summary>
        /// Null when Precision is empty or not an integer, so the Control receives no precision
        /// instead of a parse error. Example: "2" gives 2, while "2.5" gives null.
        /// </summary>
        [XmlIgnore]
        public int? PrecisionValue
        {
            get
            {
                int precision;

                if (!string.IsNullOrEmpty(Precision) && int.TryParse(Precision, out precision))
                    return precision;

                return null;
            }
        }

        /// <summary>
        /// Допустимое отклонение разности.
        /// </summary>
        [XmlAttribute("fault")]
        [System.ComponentModel.DefaultValue("0")]
        public string Fault { get; set; }

        /// <summary>
        /// Parsed with the invariant culture, allowing a decimal point, a leading sign and
        /// surrounding spaces, but no thousands separators or exponent. Example: " -0.5 " gives
        /// -0.5, while "1,5" gives null.
        /// </summary>
        [XmlIgnore]
        public double? FaultValue
        {
            get
            {
                double fault;

                if (!string.IsNullOrEmpty(Fault) && double.TryParse(Fault, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingWhite, CultureInfo.InvariantCulture.NumberFormat, out fault))
                    return fault;

                return null;
            }
        }

        /// <summary>
        /// Уровень вывода ошибки для контроля.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [XmlAttribute("tip")]
        public bool IsMandatory { get; set; }

        /// <summary>
        /// Message text for the check; it stays empty until LoadCustomErrors fills it.
        /// </summary>
        public string Error = "";

        /// <summary>
        /// Precision and IsMandatory are set to the same values as their DefaultValue attributes,
        /// so an omitted attribute reads as precision "2" and a mandatory check. Fault is not set
        /// here, so a missing fault attribute leaves Fault and FaultValue null.
        /// </summary>
        public TemplateControl()
        {
            Precision = "2";
            IsMandatory = true;
        }

        /// <summary>
        /// Volatile so that a thread reading it outside the lock sees a fully published instance.
        /// </summary>
        private volatile Control _controlExpression;
        private readonly object _initControlExpressionSyncObject = new object();

        /// <summary>
        /// Returns true with a null result when the expression is invalid, or when it is
        /// cross-period and the report has no previous report. Such checks therefore count as
        /// passed; in every other case the Control decides.
        /// </summary>
        public bool Run(Report report, out IExpressionRunResultRepresentation result)
        {
            EnsureControlExpressionIsInited();

            if (!_controlExpression.IsValid || (_controlExpression.IsCrossPeriod && report.PreviousReport == null))
            {
                result = null;
                return true;
            }

            ExpressionRunResult runResult;
            bool run = _controlExpression.Run(report, out runResult);

            result = runResult;
            return run;
        }

        public void EnsureControlExpressionIsInited()
        {
            if (_controlExpression != null) return;

            lock (_initControlExpressionSyncObject)
            {
                if (_controlExpression != null)
                    return;

                // Severity comes from IsMandatory: mandatory checks raise errors, others raise
                // warnings. All parsed values are captured at this point, so later property
                // changes do not affect the built expression.
                _controlExpression = new Control(Id, Name, RuleClause, ConditionClause, PeriodClause, PrecisionValue, FaultValue, IsMandatory ? Mode.Error : Mode.Warning);
            }
        }

        public void LoadCustomErrors(XmlDocument cyrovelCfg)
        {
            // The XPath is built from the numeric form code and control id, and finds the control
            // element anywhere below the matching form element.
            XmlNode node = cyrovelCfg.SelectSingleNode("//form[@code=" + OwnerTemplate.Code + "]//control[@id=" + Id + "]");

            string lError = null;
            if (node != null)
            {
                var attr = node.Attributes["error"];
                if (attr != null)
                    lError = attr.Value;
            }

            // The prefix comes from the before_text of the control element's parent, falling back
            // to the before_text of the form element.
            string pBefore = null;
            if (node != null)
            {
                var par = node.ParentNode;
                if (par != null)
                {
                    var attr = par.Attributes["before_text"];
                    if (attr != null)
                        pBefore = attr.Value;
                }
            }
            if (pBefore == null)
            {
                var doc = cyrovelCfg.SelectSingleNode("//form[@code=" + OwnerTemplate.Code + "]");

                if (doc != null)
                {
                    var attr = doc.Attributes["before_text"];
                    if (attr != null)
                        pBefore = attr.Value;
                }
            }
            // Without custom text the control Name is used, and Error becomes the prefix followed
            // by that text.
            pBefore = pBefore ?? "";
            lError = lError ?? Name;
            Error = pBefore + lError;
            try
            {
                // Only when there is no prefix do the lowercase labels become capitalised labels
                // with colons. Example: "раздел 1 строка 3" becomes "Раздел: 1 Строка: 3".
                if (string.IsNullOrEmpty(pBefore))
                {
                    if (!string.IsNullOrEmpty(lError))
                    {
                        if (lError.Contains("раздел "))
                            lError = lError.Replace("раздел ", "Раздел: ");
                        if (lError.Contains("строка "))
                            lError = lError.Replace("строка ", "Строка: ");
                        if (lError.Contains("графа "))
                            lError = lError.Replace("графа ", "Графа: ");
                        Error = lError;
                    }
                }
            }
            catch
            {
                // On an exception, Error keeps the prefixed value already assigned above.
                return;
            }
        }

        #region UpdateInternalLinks

        internal void UpdateInternalLinks(Template owner)
        {
            OwnerTemplate = owner;
        }

        #endregion
    }
}
