using System;
using Config.Interfaces;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.SupportServices;
using Helper.Static;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EdoHandler.MessageHandler.Preparer.SupportServices
{
    internal partial class WorkCalendar : IWorkCalendar
    {
        private readonly IWebAppConfig _webAppConfig;

        public WorkCalendar(IWebAppConfig webAppConfig)
        {
            _webAppConfig = webAppConfig;
        }

        /// <summary>
        /// Loads the calendar on first use from WorkCalendar.json in the root reference folder.
        /// Throws if the root path is not configured, and FileMode.Open throws if the file is
        /// missing.
        /// </summary>
        private void FillProperties()
        {
            var pathToRootRefDir = _webAppConfig?.FoldersSettings?.PathToRootRefDir;
            if (string.IsNullOrEmpty(pathToRootRefDir))
                throw new Exception("Не найден путь до корневого каталога Референта");

            var localPath = Path.Combine(pathToRootRefDir, "WorkCalendar.json");
            var fileStream = new FileStream(localPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Set only once the file is open, so a call that failed above loads again next time.
            Holidays = new List<DateTime>();
            WorkWeekEnd = new List<DateTime>();

            ParseJson(fileStream);
        }

        /// <summary>
        /// Нерабочие дни
        /// </summary>
        public List<DateTime> Holidays { get; private set; }

        /// <summary>
        /// Рабочие выходные дни
        /// </summary>
        public List<DateTime> WorkWeekEnd { get; private set; }

        /// <summary>
        /// Добавляет к указанным датам количество рабочих дней (пропуская Holydays и Weekends).
        /// В случае выпадения указанной даты на нерабочий день, выбирается ближайшая следующая рабочая.
        /// </summary>
        public DateTime? AddWorkingDaysThisYear(DateTime dateTime, int days)
        {
            var currentDateTime = DateTime.Now.Date;

            // Accepts only dates in the current or previous year by the local clock. Any other
            // date returns null without touching the calendar.
            if (!(dateTime.Year == currentDateTime.Year || dateTime.Year == currentDateTime.Year - 1))
                return null;

            return AddWorkingDays(dateTime, days);
        }

        /// <summary>
        /// Добавляет к указанным датам количество рабочих дней (пропуская Holydays и Weekends).
        /// В случае выпадения указанной даты на нерабочий день, выбирается ближайшая следующая рабочая.
        /// </summary>
        public DateTime AddWorkingDays(DateTime dateTime, int days)
        {
            // Lazy load: the calendar file is read only when a calculation first needs it.
            if (Holidays == null || WorkWeekEnd == null)
            {
                FillProperties();
            }

            // Each step first moves off a non-working day, then advances one day. With days 0 or
            // negative the loop does not run, and only the final skip applies.
            for (var i = 0; i < days; i++)
            {
                dateTime = SkipHolidays(dateTime);
                dateTime = dateTime.AddDays(1);
            }

            // The result is always a working day. Example: starting on a working day with days 1
            // gives the next day, or the first working day after it if that day is non-working.
            dateTime = SkipHolidays(dateTime);

            return dateTime;
        }

        private DateTime SkipHolidays(DateTime dateTime)
        {
            // Holidays take precedence over WorkWeekEnd. WorkWeekEnd only turns days that
            // DateTimeHelper treats as non-working into working ones. Matching uses the date only,
            // and the time of day is kept in the result.
            while (Holidays.Contains(dateTime.Date) || (!WorkWeekEnd.Contains(dateTime.Date) && !DateTimeHelper.IsWorkDay(dateTime)))
                dateTime = dateTime.AddDays(1);
            return dateTime;
        }
    }
}
