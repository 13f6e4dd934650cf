namespace DossierInterfaces
{
    /// <summary>
    /// Login and password of the Dossier service (or of a proxy); Empty when either is missing.
    /// </summary>
    public interface IAuthByLoginParam
    {
        string Login { get; }
        string Password { get; }
        bool Empty { get; }
    }
}
