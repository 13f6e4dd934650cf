/*
 * Two kinds of zip output file, ErrorInfo and StatistikInfo, numbered from zero.
 */
namespace OnlineMK.Models.Common.Enum
{
    public enum TypeOfZipOutFile
    {
        ErrorInfo = 0,

        StatistikInfo = 1
    }
}
