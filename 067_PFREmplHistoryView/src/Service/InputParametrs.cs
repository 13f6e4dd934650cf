namespace PFR_EmplHistoryView.Service
{
    /// <summary>
    /// Where the single-request dialog writes its documents: an export directory, or a file to overwrite.
    /// </summary>
    public static class InputParametrs
    {
        public static string PathToFileToSave { get; set; }
    }
}
