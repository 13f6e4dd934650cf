namespace FileProvider.Interfaces.Enum
{
    /// <summary>
    /// Smaller values are read first and written last; None is the lowest.
    /// </summary>
    public enum PriorityType
    {
        None,
        Bases
    }
}
