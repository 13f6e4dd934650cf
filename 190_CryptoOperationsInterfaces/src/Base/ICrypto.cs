using CommonModule.Interfaces.MsgInterfaces;

namespace CryptoOperations.Interfaces.Base
{
    /// <summary>
    /// Криптографический шаг над документами транзакции
    /// </summary>
    public interface ICrypto
    {
        void MakeCryptoOperation(ITransInfo transInfo);
    }
}
