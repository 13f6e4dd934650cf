namespace Router.PoA.Models.Enums
{
    /// <summary>
    /// Status of a PoA read from the PoA files.
    /// </summary>
    public enum PoACommonStatus
    {
        Valid,
        DateExpired,
        Revoked
    }
}
