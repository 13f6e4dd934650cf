using System;

namespace Logger.Interfaces
{
    /// <summary>
    /// Лог с категорией по типу TCategoryName
    /// </summary>
    public interface ILogger<out TCategoryName>
    {
        void LogTrace(string message);

        void LogInfo(string message);

        void LogWarn(string message);

        void LogError(Exception ex, string message);

        void LogError(string message);
    }
}
