namespace StatService.Interfaces.Enums
{
    /// <summary>
    /// Типы коллекторов статистики.
    /// </summary>
    public enum StatCollectableType
    {
        /// <summary>
        /// The only collector type; each new collector type needs its own value here.
        /// </summary>
        OnlineMkProxy,
    }
}
