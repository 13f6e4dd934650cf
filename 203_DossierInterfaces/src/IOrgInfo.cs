namespace DossierInterfaces
{
    /// <summary>
    /// Organisation found by INN in the Dossier service, with its leader and address.
    /// </summary>
    public interface IOrgInfo
    {
        string ShortName { get; }
        string FullName { get; }
        string inn { get; }
        string Kpp { get; }
        string Ogrn { get; }
        string Address { get; }
        ILeader Leader { get; }
        IAddress FullAddress { get; }
    }
}
