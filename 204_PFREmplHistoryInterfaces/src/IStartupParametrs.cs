namespace PFR_EmplHistoryInterfaces
{
    /// <summary>
    /// What the host hands to the single-request dialog.
    /// </summary>
    public interface IStartupParametrs : IParamentrs
    {
        IOrganizationParametrs OrganizationParametrs { get; }
    }
}
