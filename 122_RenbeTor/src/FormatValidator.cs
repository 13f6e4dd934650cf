/*
 * Checks a cell value against a format spec such as N(10,2) for numbers or C(50) for text. The
 * constructor splits the spec into a one-letter type and a list of numeric parameters, and throws
 * when either part is missing. Validate returns null when the value fits and a message otherwise;
 * any exception during validation is turned into the unknown-format message.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace RenbeTor
{
    public class FormatValidator : IValueValidator
    {
        private string IncorrectPriceseness
        {
            get { return string.Format("В целой части должно быть не более {0} символов, в дробной не более {1}", _formatParameters[0], _formatParameters[1]); } 
        }

        private string LengthExcess 
        {
            get { return string.Format("Длина строки ячейки должна быть меньше {0} символов", _formatParameters[0]); }
        }

        private const string UndefinedFormat = "Неизвестный формат ячейки";
        private const string NonDigitValue = "Ячейка может содержать только число";

        private readonly string _formatType;
        private readonly string[] _formatParameters;
        /// <summary>
        /// FormatPattern takes the first word character directly before '(' and OptionsPattern
        /// takes the digits and commas inside the parentheses, so "N(10,2)" gives type "N" and
        /// options "10,2".
        /// </summary>
        private static readonly Regex FormatPattern = new Regex(@"\w(?=\()");
        private static readonly Regex OptionsPattern = new Regex(@"(?<=\()((\d+),?)+(?=\))");
        private static readonly Regex SplitPattern = new Regex(@", | |,");

        public FormatValidator(string format)
        {
            if (!ParseFormat(format, out _formatType, out _formatParameters))            
                throw new System.Exception(string.Format("Не правильный формат валидации: {0}", format));
        }

        private static bool ParseFormat(string format, out string formatType, out string[] formatOptionsValues)
        {
            formatType = null;
            formatOptionsValues = null;

            Match formatTypeMatch = FormatPattern.Match(format);

             if(!formatTypeMatch.Success)
                return false;
             formatType = formatTypeMatch.Value;
                        
             Match optionValuesMatch = OptionsPattern.Match(format);
            
             if(!optionValuesMatch.Success)
                 return false;
             string optionsMatchValue = optionValuesMatch.Value;

             // "10,2" splits into {"10","2"}; "N(10,)" gives {"10",""}, whose empty item makes
             // Convert.ToInt32 throw in Validate, which then reports an unknown format.
             formatOptionsValues = SplitPattern.Split(optionsMatchValue);
             return true;
        }

        public string Validate(string value)
        {
            // Trimming comes before both checks, so surrounding spaces neither fail a number nor
            // count toward text length.
            if(value != null)
                value = value.Trim();

            try
            {
                switch (_formatType)
                {
                    case "N":
                        var matchStringPattern = new StringBuilder();
                        // The pattern starts as ^-?\d and gets a quantifier appended; for N(10,2)
                        // it becomes ^-?\d{0,10}(\.\d{0,2})?$.
                        matchStringPattern.Append(@"^-?\d");

                        bool expressionIsValid = _formatParameters != null && 
                                                 _formatParameters.Length == 2;

                        if(expressionIsValid)
                        {
                            string requiredLengthStr = _formatParameters[0];
                            string decimalPartLengthStr = _formatParameters[1];

                            int currentLength = System.Convert.ToInt32(requiredLengthStr);
                            int decimalLength = System.Convert.ToInt32(decimalPartLengthStr);

                            matchStringPattern.AppendFormat("{{0,{0}}}", currentLength);
                            // With zero decimal places no fraction is allowed, so N(5,0) accepts
                            // "15" and rejects "1.5".
                            if (decimalLength > 0)
                                matchStringPattern.AppendFormat(@"(\.\d{{0,{0}}})?$", decimalLength);
                            else
                                matchStringPattern.Append(@"$");
                        }
                        else
                        {
                            // Without exactly two parameters any number of integer and fraction
                            // digits is allowed.
                            matchStringPattern.Append(@"+(\.\d+)?$");
                        }

                        double number;
                        // Parsing uses invariant culture without thousands separators, so "1,5"
                        // and null come back as not a number, while "1e5" parses but then fails
                        // the digit pattern.
                        if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                            return NonDigitValue;
                        
                        var pattern = new Regex(matchStringPattern.ToString());
                        if (!pattern.IsMatch(value))
                            return IncorrectPriceseness;

                        break;

                    case "C":
                        // A length limit applies only with exactly one positive parameter;
                        // otherwise, and for a null value, any length passes.
                        int textLenght = (_formatParameters != null && _formatParameters.Length == 1)
                                             ? System.Convert.ToInt32(_formatParameters[0])
                                             : 0;
                        if (textLenght > 0 && value != null && value.Length > textLenght)
                            return LengthExcess;
                        break;

                    // Any other type letter is rejected here at validation time, not by the
                    // constructor.
                    default:
                        return UndefinedFormat;
                }
            }
            catch (System.Exception )
            {
                return UndefinedFormat;
            }
            return null;
        }
    }
}
