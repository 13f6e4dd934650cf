/*
 * Validates a report document from a stream and collects the resulting messages as plain strings.
 * Init records a process-wide startup path. validate loads the report, then appends its structure
 * errors followed by its rule-validation errors to the caller's list. A static lock serializes
 * validate calls across every instance. The startup path is a static field guarded by a separate
 * lock.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RenbeTor
{
    public class ResultDetail
    {
        public double? Left;
        public double? Right;
        public double? Delta;
    }

    public class RenbeTor
    {
        private IMetaDataProviderCyrovel _fileProvider;

        public RenbeTor(IMetaDataProviderCyrovel fileProvider)
        {
            _fileProvider = fileProvider;
        }

        public void Init(string startuPath)
        {
            StartupPath = startuPath;
            LoggerSngl.Init(startuPath);
        }

        /// <summary>
        /// Messages are only appended, so the list may already hold entries. A
        /// QuitWithoutCheckException ends the call quietly and keeps what was added before it. Any
        /// other exception adds only its message.
        /// </summary>
        public void validate(Stream docStream, string fileName, List<string> result)
        {
            lock (m_validateMutex)
            {
                try
                {
                    var report = Report.LoadFromStream(docStream, _fileProvider, true, true);
                    foreach (var er in report.StructErrors)
                        result.Add(er);
                    ReportValidationResult validationResult = report.Validate();
                    foreach (var error in validationResult.Errors)
                        result.Add(error.ErrorMessage.Replace("≤", "<=").Replace("≥", ">="));
                }
                catch (QuitWithoutCheckException)
                {
                }
                catch (Exception e)
                {
                    result.Add(e.Message);
                }
            }
        }

        #region StartupPath

        private static string m_startupPath = "";
        private static object m_mutex = new object();
        private static object m_validateMutex = new object();

        public static string StartupPath
        {
            get
            {
                lock (m_mutex)
                {
                    return m_startupPath;
                }
            }
            // The first non-empty value sticks, and a later Init with another path leaves it
            // unchanged. A null or empty value leaves the field empty, so a later call can still
            // set it.
            private set
            {
                lock (m_mutex)
                {
                    if (string.IsNullOrEmpty(m_startupPath))
                        m_startupPath = value;
                }
            }
        }
        #endregion StartupPath
    }
}
