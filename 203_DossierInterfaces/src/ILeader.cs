namespace DossierInterfaces
{
    /// <summary>
    /// Leader of an organisation as the Dossier service gives it.
    /// </summary>
    public interface ILeader
    {
        string Position { get; }
        string LastName { get; }
        string FirstName { get; }
        string MiddleName { get; }
    }
}
