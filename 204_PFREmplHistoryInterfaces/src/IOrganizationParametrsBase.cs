namespace PFR_EmplHistoryInterfaces
{
    /// <summary>
    /// Organisation data that the host hands in from its operator card.
    /// </summary>
    public interface IOrganizationParametrsBase
    {
        string Inn { get; }
        string Kpp { get; }
        string Snils { get; }
        string ShortCompanyName { get; }
        string FullCompanyName { get; }
        string MailingAddress { get; }
        IFio Fio { get; }
    }
}
