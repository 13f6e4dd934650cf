/*
 * Checks that a string is a number within inclusive bounds. The bounds come as two ints or are
 * parsed from a "min-max" spec. Validate returns null when the value passes and an error message
 * otherwise.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace RenbeTor
{
  /// <summary>
  /// Валидация значений проверками на вхождение в диапазон
  /// </summary>
  internal class RangeValidator : IValueValidator
  {
    /// <summary>
    /// Only unsigned digits joined by one hyphen are accepted, e.g. "1-99"; signs and spaces fail.
    /// </summary>
    private static readonly Regex FormatPattern = new Regex(@"^\d+\-\d+?$");
    private static readonly Regex SplitPattern = new Regex("- | |-");

    private readonly long _minValue;
    private readonly long _maxValue;

    private string ErrorMessage
    {
      get { return string.Format("Значение должно быть числом в диапазоне от {0} до {1}", _minValue, _maxValue); }
    }

    internal RangeValidator(int minValue, int maxValue)
    {
      _minValue = minValue;
      _maxValue = maxValue;
    }

    internal RangeValidator(string validator)
    {
      if (!FormatPattern.Match(validator).Success)
        throw new Exception(string.Format("Не правильный формат валидации: {0}", validator));

      // For "1-99" the split yields "1" and "99".
      var strings = SplitPattern.Split(validator);
      _minValue = Int64.Parse(strings[0]);
      _maxValue = Int64.Parse(strings[1]);
    }

    public string Validate(string value)
    {
      // A null value is checked as "0".
      value = (value ?? "0").Trim();

      double result = 0;
      // Parsed with the invariant culture, so "5.5" passes for 1-10 but "5,5" does not; both
      // bounds are inclusive.
      if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result)
        && (_minValue <= result) && (result <= _maxValue))
        return null;
      return ErrorMessage;
    }
  }
}
