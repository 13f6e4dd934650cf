/*
 * Three-level string logging used by the providers for errors, warnings and progress.
 */
namespace IxdeTro.InternalInterfaces
{
    internal interface ILoggerAdapter
    {
        void LogError(string message);
        void LogWarning(string message);

        void LogInfo(string message);
    }
}
