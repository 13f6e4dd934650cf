/*
 * Three log severities: error, warning and info.
 */
namespace RenbeTor
{
    internal enum LogLevel
    {
        Error,
        Warning,
        Info
    }
}
