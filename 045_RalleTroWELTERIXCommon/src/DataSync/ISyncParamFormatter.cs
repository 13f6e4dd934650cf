/*
 * Contract for turning a value of one ParamDataType into a string, directly or as a task, and for
 * comparing such strings.
 */
using System.Threading.Tasks;

namespace RalleTro.WELTERIX.Common.DataSync
{
    public interface ISyncParamFormatter
    {
        ParamDataType ParamDataType { get; }

        string Format(object value);

        Task<string> FormatAsync(object value);

        string Prepare(object value);

        bool AreEqual(string left, string right);
    }
}
