/*
 * Accepts strings of 1 to 14 digits and left-pads them with zeros to 8, 10, 12 or 14 digits.
 */
using System;
using System.Text.RegularExpressions;

namespace RenbeTor {
    public static class OkpoClass {
        private static readonly Regex s_validationRegex = new Regex(@"^\d{1,14}$");
        private const int MaxOkpoLength = 14;

        public static string Normalize(string okpo) {
            long dummy;
            // Input that is empty, longer than 14 characters or not a number is returned
            // unchanged.
            if (string.IsNullOrEmpty(okpo) || okpo.Length > MaxOkpoLength || !long.TryParse(okpo, out dummy)) {
                return okpo;
            }
            
            var maxlength = okpo.Trim().Length;
            // Picks the smallest width that is not below the trimmed length: 7 digits give 8, so
            // 1234567 becomes 01234567, and 11 digits give 12.
            var length = maxlength>8 ? maxlength>10 ? maxlength>12 ? 14 : 12 : 10 : 8; // 8 10 12 14
            return dummy.ToString(new string('0',length));
        }

        public static bool TryParse(string source, out string okpo) {
            var result = s_validationRegex.IsMatch(source);
            okpo = result ? Normalize(source) : null;
            return result;
        }

    }
}
