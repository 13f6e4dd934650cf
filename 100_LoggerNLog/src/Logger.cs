/*
 * Adapts an NLog logger to the ILogger<T> interface and names it after the category type's full
 * name. Each level method passes its message straight to NLog. Creating a logger while NLog has no
 * configuration installs a default one.
 */
using System;
using Logger.Interfaces;
using NLog;


namespace Logger.NLog
{

    public class Logger<TCategoryName> : ILogger<TCategoryName> 
    {
        private const string LogfileName = "logAll.log";
        private readonly global::NLog.Logger _impl;

        public Logger()
        {
            // Loggers created for the same category type share one NLog logger name, such as
            // "Foo.Bar" for type Foo.Bar.
            _impl = LogManager.GetLogger(typeof(TCategoryName).FullName);

            // A default is added only when no configuration exists, so an existing configuration
            // is never replaced.
            if (LogManager.Configuration == null)
                AddDefaultConfiguration();
        }

        private void AddDefaultConfiguration()
        {
            var config = new global::NLog.Config.LoggingConfiguration();

            var fileTarget = new global::NLog.Targets.FileTarget("logfile") {FileName = LogfileName};

            // The range Trace through Fatal covers every NLog level, so all messages are written
            // to logAll.log.
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, fileTarget);

            LogManager.Configuration = config;
        }

        public void LogTrace(string message)
        {
            _impl.Trace(message);
        }

        public void LogInfo(string message)
        {
            _impl.Info(message);
        }

        public void LogWarn(string message)
        {
            _impl.Warn(message);
        }

        public void LogError(Exception ex, string message)
        {
            _impl.Error(ex,message);
        }

        public void LogError(string message)
        {
            _impl.Error(message);
        }
    }
}
