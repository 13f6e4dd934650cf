namespace EdoConverter.Models
{
    /// <summary>
    /// Invalid (Error) is the only negative value; Unknown is zero, the default: a record or e-mail
    /// not converted yet (New, Ending).
    /// </summary>
    public enum ConvertedState : short
    {
        Unknown = 0,
        Invalid = -1,
        Success = 1,
        Except = 2,
        New = Unknown,
        Error = Invalid,
        Ending = Unknown,
        Exception = 3
    }
}
