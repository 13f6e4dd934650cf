using System;

namespace Helper.Static
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Рабочий день недели: с понедельника по пятницу.
        /// </summary>
        public static bool IsWorkDay(DateTime dateTime)
        {
            return dateTime.DayOfWeek != DayOfWeek.Saturday && dateTime.DayOfWeek != DayOfWeek.Sunday;
        }
    }
}
