namespace EdoHandler.Regulations.Enums.Excluder
{
    /// <summary>
    /// Operations that leave some document types out.
    /// </summary>
    public enum ExcludeOperationType
    {
        MkBuilder,
        DbTransInfoGenerator
    }
}
