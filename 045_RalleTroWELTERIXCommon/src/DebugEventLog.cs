using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace RalleTro.WELTERIX.Common
{
    /// <summary>Состояние системы для отладки</summary>
    public static class DebugEventLog
    {
        const string SOURCE = "Jalmevo.Debugging";
        static EventLog _log;

        /// <summary>
        /// Creating a source can fail for lack of rights. The error is swallowed, and later writes
        /// may then fail, also silently.
        /// </summary>
        static DebugEventLog()
        {
            try
            {
                // если источник событий или лог не существует, то надо создать
                if (!EventLog.SourceExists(SOURCE))
                {
                    EventLog.CreateEventSource(SOURCE, "DebugLog");
                }
            }
            catch
            {
            }
        }

        #region методы

        static EventLog GetLog()
        {
            if (_log == null)
            {
                _log = new EventLog();
                _log.Source = SOURCE;
            }

            return _log;
        }

        /// <summary>Выводит информацию о функции, текущую + переданные параметры</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FunInfo(params Object[] parameters)
        {
            // Frame 1 is the caller; NoInlining keeps this method's own frame so that index stays
            // correct.
            MethodBase mbase = new StackTrace().GetFrame(1).GetMethod();
            StringBuilder log = new StringBuilder();
            log.AppendFormat("{0}.{1}\n", mbase.DeclaringType, mbase.Name);

            var outParams = mbase.GetParameters();

            // выводим не больше параметров, чем есть у функции
            int outCount = Math.Min(outParams.Length, parameters.Length);
            // Values pair with declared parameters by position, and extra values are dropped.
            for (int i = 0; i < outCount; i++)
            {
                // A null value is written as an empty string.
                log.AppendLine(outParams[i] + " = " + parameters[i]);
            }

            // для залоченного лога делаем в try
            try
            {
                GetLog().WriteEntry(log.ToString(), EventLogEntryType.Information);
            }
            catch
            {
            }
        }

        /// <summary>Выводит информацию о текущей функции и строчку</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Write(String text)
        {
            MethodBase mbase = new StackTrace().GetFrame(1).GetMethod();

            // для залоченного лога делаем в try
            try
            {
                GetLog().WriteEntry(mbase.Name + ": " + text, EventLogEntryType.Information);
            }
            catch
            {
            }
        }

        /// <summary>Выводит информацию о процессе (все что угодно передаем)</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartProcess(String text)
        {
            // для залоченного лога делаем в try
            try
            {
                // Logged as Warning, while the other methods log Information.
                GetLog().WriteEntry(text, EventLogEntryType.Warning);
            }
            catch
            {
            }
        }

        /// <summary>Выводит информацию о текущей функции и форматированную строчку</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Write(String format, params Object[] parameters)
        {
            // A malformed format throws here, before the guarded write.
            Write(String.Format(format, parameters));
        }
        #endregion
    }
}
