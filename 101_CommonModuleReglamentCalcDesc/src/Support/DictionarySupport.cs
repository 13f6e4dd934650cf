/*
 * Reads a value list from a string-keyed dictionary and flattens it to one string: a single entry
 * is returned as is, several are joined with spaces, and a missing key gives an empty string.
 */
using System.Collections.Generic;
using System.Text;

namespace CommonModule.Reglament.CalcDesc.Support
{
    public static class DictionarySupport
    {
        public static string GetDataFromDict(this Dictionary<string, List<string>> dictionaryData, string code)
        {
            if (dictionaryData.ContainsKey(code))
            {
                // An empty list skips this branch and the loop, so it also yields an empty string.
                if (dictionaryData[code].Count == 1)
                {
                    return dictionaryData[code][0];
                }

                // Example: ["a", "b"] appends "a b " and Trim returns "a b".
                StringBuilder builder = new StringBuilder();

                foreach (var data in dictionaryData[code])
                {
                    builder.Append(data + " ");
                }

                return builder.ToString().Trim();
            }
            return string.Empty;
        }
    }
}
