using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace EdoHandler.MessageHandler.Preparer.SupportServices
{
    internal partial class WorkCalendar
    {
        /// <summary>
        /// Reads WorkCalendar.json: {"Holidays": ["2025-01-01", ...], "WorkWeekEnd": ["2025-11-01", ...]},
        /// the non-working days and the weekend days that are worked. A missing list is empty.
        /// </summary>
        private void ParseJson(Stream stream)
        {
            using var reader = new StreamReader(stream);
            var calendar = JObject.Parse(reader.ReadToEnd());

            Holidays = ReadDates(calendar, nameof(Holidays));
            WorkWeekEnd = ReadDates(calendar, nameof(WorkWeekEnd));
        }

        private static List<DateTime> ReadDates(JObject calendar, string name)
        {
            return calendar[name]?.Select(q => q.Value<DateTime>().Date).ToList() ?? new List<DateTime>();
        }
    }
}
