namespace NativeLibs.Interfaces.Init
{
    /// <summary>
    /// Точка подключения криптоядра: экземпляр <see cref="ITxCryptoNativeApi"/>, через который идут все
    /// нативные вызовы, в том числе освобождение дескрипторов.
    /// </summary>
    public static class CryptoInit
    {
        public static ITxCryptoNativeApi NativeApi { get; set; }
    }
}
