using CryptoOperations.Interface.Base;
using CryptoOperations.Interface.Enum;
using CryptoOperations.Interface.Sup;

namespace CryptoOperations.Proxy.Impl
{
  /// <summary> Implementaion of interface for decryption operations for CryptoProvider </summary>
  public partial class CryptoOperationsDecryptImpl : ICryptoOperationsDecrypt
  {
    /// <summary>
    /// Keeps the raw provider pointer; nothing in this class releases it, so the caller owns it.
    /// </summary>
    public unsafe CryptoOperationsDecryptImpl(ICPCrypto* pCpCrypto)
    {
      this._pCpCrypto = pCpCrypto;
    }

    unsafe ICPCrypto* _pCpCrypto;
  }
}
