namespace Router.PoA.Models.Enums
{
    /// <summary>
    /// Состояние доверенности в списке.
    /// </summary>
    public enum PoACommonStatus
    {
        Valid,
        DateExpired,
        Revoked
    }
}
