namespace DBInterfaces
{
    /// <summary>
    /// What DB.ConnectionString needs to open the power-of-attorney database in the embedded server: the Firebird
    /// client library, the database file and the account.
    /// </summary>
    public interface IDbConnectionParametrs
    {
        string PathFbClient { get; }

        string DatabaseName { get; }

        string Login { get; }

        string Password { get; }
    }
}
