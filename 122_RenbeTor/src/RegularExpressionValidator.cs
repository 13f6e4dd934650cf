/*
 * Checks a string against a case-insensitive regex and returns the message on a mismatch,
 * otherwise null. Null, empty or whitespace-only input counts as valid.
 */
using System;
using System.Text.RegularExpressions;

namespace RenbeTor {
  public class RegularExpressionValidator : IValueValidator {
    private readonly Regex _regularExpression;
    private readonly string _message;

    public RegularExpressionValidator(string expression, string message) {
      _message = message;
      _regularExpression = new Regex(expression, RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }

    public string Validate(string value) {
      if (value != null)
        value = value.Trim();
      if (String.IsNullOrEmpty(value)) return null;
      // Match succeeds on a match anywhere in the value unless the pattern is anchored.
      if (!_regularExpression.Match(value).Success) return _message;
      return null;
    }
  }
}
