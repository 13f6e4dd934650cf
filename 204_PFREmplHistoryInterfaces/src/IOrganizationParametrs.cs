namespace PFR_EmplHistoryInterfaces
{
    /// <summary>
    /// The organisation of a single request, with its PFR registration number (e.g. "001-002-000003").
    /// </summary>
    public interface IOrganizationParametrs : IOrganizationParametrsBase
    {
        string Rns { get; }
    }
}
