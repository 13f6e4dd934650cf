namespace PFR_EmplHistoryInterfaces
{
    /// <summary>
    /// Full name of a person: the insurant's head, or the sole trader himself.
    /// </summary>
    public interface IFio
    {
        string FirstName { get; }
        string LastName { get; }
        string Patronymic { get; }
    }
}
