namespace PoA.Common.BaseTypes.Enums
{
    /// <summary>
    /// The first four members have no explicit values: they are 0 to 3 in order, and Normal is the default.
    /// </summary>
    public enum PoAExpiredType
    {
        Normal,
        FutureExpire,
        Expire,
        Revoked,

        // The names under which 086's PoADocInfo and OutDataMapper set and read them.
        None = Normal,
        ShortExpire = FutureExpire,
        Expired = Expire,
        DateExpired = Expire
    }
}
