/*
 * Appends one formatted entry per Log call to cyrovel\cyrovel.log under a startup directory, and a
 * lock on a private object keeps writers one at a time. Init must run before Log, because Log
 * writes to the path that Init stores.
 */
using System;
using System.IO;

namespace RenbeTor
{
    class Logger
    {
        #region Fields

        private object m_mutex = new object();
        private string m_logPath;

        #endregion


        #region Methods

        public void Init(string startupPath)
        {
            try {
                lock (m_mutex) {
                    // For a startup path of C:\app this yields C:\app\cyrovel\cyrovel.log; the
                    // folder itself is not created here.
                    m_logPath = System.IO.Path.Combine(startupPath,"cyrovel", "cyrovel.log");
                }
            } catch (Exception) { };
        }

        public void Log(string msg, LogLevel lvl)
        {
            // Failures, such as a missing cyrovel folder or an unset path, are swallowed, so
            // logging never throws.
            try
            {
                // Each entry holds the local time, process id, managed thread id and level ahead
                // of the message.
                string outMsg = String.Format("[{0}] [{1}] [{2}] [{3}]  {4}",
                                                DateTime.Now.ToString(), System.Diagnostics.Process.GetCurrentProcess().Id, System.Threading.Thread.CurrentThread.ManagedThreadId, 
                                                lvl.ToString(), msg);
                lock (m_mutex)
                {
                    System.IO.File.AppendAllText(m_logPath, outMsg);
                }
            }
            catch (Exception) { };
        }

        #endregion
    }
}
