using CryptoOperations.Interface.Sup;

namespace CryptoOperations.Interface.Base
{
    /// <summary>
    /// Вспомогательные методы
    /// </summary>
    public interface ICryptoOperationsSupport
    {
        /// <summary>
        /// Получить информацию об установленном криптопровайдере
        /// </summary>
        ICryptProvInf GetLocalCryptProv();
    }
}
