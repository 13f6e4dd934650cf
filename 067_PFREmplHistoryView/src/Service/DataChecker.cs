namespace PFR_EmplHistoryView.Service
{
    /// <summary>
    /// Checks of the masked text fields: a required text, and a SNILS that may still hold the mask's underscores.
    /// </summary>
    public static class DataChecker
    {
        public static bool CheckStringParametrs(string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        public static bool CheckSnils(string snils)
        {
            return Service.CheckSnils.SnilsChecker(snils?.Replace("_", ""));
        }
    }
}
