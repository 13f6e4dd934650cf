using CryptoOperations.Interface.Base;
using CryptoOperations.Interface.Enum;
using CryptoOperations.Interface.Sup;

namespace CryptoOperations.Proxy.Impl
{
  /// <summary> Implementaion of interface for encryption operations for CryptoProvider </summary>
  public partial class CryptoOperationsEncryptImpl : ICryptoOperationsEncrypt
  {
    unsafe ICPCrypto* _pCpCrypto;
    
    /// <summary>
    /// Stores the shared provider pointer as given; this class never frees it, so the caller owns
    /// it.
    /// </summary>
    public unsafe CryptoOperationsEncryptImpl(ICPCrypto* pCpCrypto)
    {
      this._pCpCrypto = pCpCrypto;
    }
  }
}
