namespace PoA.Common.BaseTypes.Enums
{
    /// <summary>
    /// No explicit values: the members are 0 to 2 in order, and Normal is the default.
    /// </summary>
    public enum PoAExpiredType
    {
        Normal,
        FutureExpire,
        Expire
    }
}
