using System;

namespace NativeLibs.Interfaces
{
    /// <summary>
    /// Инициализированное криптоядро; Dispose завершает работу ядра.
    /// </summary>
    public interface ITxCryptoLibInit : IDisposable
    {
    }
}
