using NativeLibs.Interfaces.CommonObject;

namespace NativeLibs.Interfaces
{
    /// <summary>
    /// Обработчик запроса PIN-кода, который криптоядро вызывает при обращении к токену.
    /// </summary>
    public interface ITxCryptoTokenLogon
    {
        CryptoNativeDelegate.OnPinRequestCallback FuncPinRequest { get; }
    }
}
