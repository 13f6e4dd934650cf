/*
 * Expression run outcome: negative values mark invalid (-2) and error (-1), while 0 and 1 mean
 * false and true.
 */
namespace RenbeTor
{
    public enum RunResult
    {
        Invalid = -2,
        Error = -1,
        False = 0,
        True = 1
    }
}
