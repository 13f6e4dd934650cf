/*
 * Keeps one lazily created Logger for the process and offers static error, warning and info
 * shortcuts that never throw. Init only stores the startup path. The Logger reads that path once,
 * on the first Instance call, so a later Init does not affect an existing instance.
 */
using System;

namespace RenbeTor
{
    class LoggerSngl
    {
        #region Fields

        private static Logger m_instance = null;
        private static string m_startupPath;
        private static object m_mutex = new object();

        #endregion


        #region Public methods

        public static void Init(string startupPath)
        {
            lock (m_mutex)
            {
                m_startupPath = startupPath;
            }
        }


        public static Logger Instance()
        {
            lock (m_mutex)
            {
                // The check runs inside the lock, so concurrent first calls still create a single
                // Logger.
                if (m_instance == null)
                {
                    m_instance = new Logger();
                    m_instance.Init(m_startupPath);
                }
            }
            return m_instance;
        }

        public static void LogError(string msg)
        {
            try
            {
                // Any exception from Instance or Log is ignored here.
                Instance().Log(msg, LogLevel.Error);
            }
            catch (Exception) { };
        }

        public static void LogWarning(string msg)
        {
            try
            {
                Instance().Log(msg, LogLevel.Warning);
            }
            catch (Exception) { };
        }

        public static void LogInfo(string msg)
        {
            try
            {
                Instance().Log(msg, LogLevel.Info);
            }
            catch (Exception) { };
        }

        #endregion
    }
}
