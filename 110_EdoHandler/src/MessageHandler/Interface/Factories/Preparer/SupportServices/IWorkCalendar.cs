using System;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.SupportServices
{
    /// <summary>
    /// Adds working days to a date by the production calendar.
    /// </summary>
    public interface IWorkCalendar
    {
        DateTime? AddWorkingDaysThisYear(DateTime dateTime, int days);

        DateTime AddWorkingDays(DateTime dateTime, int days);
    }
}
