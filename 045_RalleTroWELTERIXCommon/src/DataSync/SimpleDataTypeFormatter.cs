/*
 * Formats Simple values with ToString and passes null through as null. Strings are compared
 * ignoring case and any line breaks.
 */
using System.Threading.Tasks;

namespace RalleTro.WELTERIX.Common.DataSync
{

    public class SimpleDataTypeFormatter : ISyncParamFormatter
    {
        public string Format(object value)
        {
            if (value == null)
                return null;

            return value.ToString();
        }

        public Task<string> FormatAsync(object value)
        {
            var tcs = new TaskCompletionSource<string>();
            // Completes the task at once with the same result Format would give, so awaiting it
            // never yields.
            tcs.SetResult(value != null ? value.ToString() : null);
            return tcs.Task;
        }

        public string Prepare(object value)
        {
            if (value != null)
                return value.ToString();

            return null;
        }

        public string ClearParam(string p)
        {
            // Removes every CR and LF anywhere in the string, not only at the ends. A null
            // argument throws, which AreEqual avoids by passing empty strings.
            return p.Replace("\n", "").Replace("\r", "");
        }

        public bool AreEqual(string left, string right)
        {
            // Null becomes empty, so null equals "". Example: "Abc\r\n" and "ABC" both reduce to
            // equal text under invariant-culture, case-insensitive comparison.
            left = left ?? "";
            right = right ?? "";

            return ClearParam(left).Equals(ClearParam(right), System.StringComparison.InvariantCultureIgnoreCase);
        }

        public ParamDataType ParamDataType
        {
            get { return ParamDataType.Simple; }
        }
    }

}
