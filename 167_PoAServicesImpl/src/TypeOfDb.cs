namespace PoA.Services.Impl
{
    /// <summary>
    /// Тип применения вариаций
    /// </summary>
    public enum TypeOfDb
    {
        /// <summary>
        /// По работе по электроннай доверенности
        /// </summary>
        ElectronPoa,

        /// <summary>
        /// Напрямую по доверенности
        /// </summary>
        ProxyProxy
    }
}
