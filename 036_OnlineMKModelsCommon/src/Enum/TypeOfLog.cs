/*
 * Two log categories: document validator logs and format check logs.
 */
namespace OnlineMK.Models.Common.Enum
{
    public enum TypeOfLog
    {
        DocumentValidatorLog = 0,
        FormatCheckLog  = 1
    }
}
