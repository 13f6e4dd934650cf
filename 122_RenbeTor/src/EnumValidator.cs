/*
 * Validates a value against a fixed list of allowed strings taken from a comma-separated
 * specification, returning null or an error that lists all allowed values.
 */
using System;
using System.Collections.Generic;

namespace RenbeTor
{
    class EnumValidator : IValueValidator
    {
        private const string ErrorMessage = "Значение '{0}' не содержится в списке допустимых значений: {1}";
        private readonly List<string> _list;

        private string ListText
        {
            get { return String.Join(", ", _list.ToArray()); }
        }

        internal EnumValidator(string validator)
        {
            // Splits on commas only, without trimming, so "a, b" allows "a" and " b" but not "b";
            // matching in Validate is exact and case-sensitive.
            _list = new List<string>(validator.Split(",".ToCharArray()));
        }

        public string Validate(string value)
        {
            if (_list.Contains(value))
                return null;
            return string.Format(ErrorMessage, value, ListText);
        }
    }
}
