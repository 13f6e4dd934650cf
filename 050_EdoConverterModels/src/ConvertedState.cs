namespace EdoConverter.Models
{
    /// <summary>
    /// Invalid is the only negative member; Unknown is zero, the default.
    /// </summary>
    public enum ConvertedState : short
    {
        Unknown = 0,
        Invalid = -1,
        Success = 1,
        Except = 2
    }
}
