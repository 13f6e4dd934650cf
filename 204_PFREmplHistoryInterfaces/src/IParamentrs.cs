namespace PFR_EmplHistoryInterfaces
{
    /// <summary>
    /// Where the dialog writes its documents.
    /// </summary>
    public interface IParamentrs
    {
        string PathToExportDirectory { get; }
    }
}
