/*
 * Checks a SNILS by comparing a weighted sum of its first nine digits with its last two digits.
 */
using System.Linq;

namespace PFR_EmplHistoryView.Service
{
    /// <summary>
    /// Checks a SNILS (11 digits, separators allowed) by its control number.
    /// </summary>
    public static class CheckSnils
    {
        public static bool SnilsChecker(string snils)
        {
            if (snils == null)
                return false;
            var digits = snils.Replace("-", "").Replace(" ", "");
            if (digits.Length != 11 || !digits.All(char.IsDigit))
                return false;
            var sum = 0;
            for (var i = 0; i < 9; i++)
                sum += (digits[i] - '0') * (9 - i);
            // For example, 112-233-445 95 gives a sum of 95, which is below 100 and so stays 95
            // and matches; sums of 100 and 101 both give 0.
            var control = sum < 100 ? sum : sum % 101 % 100;
            return control == int.Parse(digits.Substring(9));
        }
    }
}
