using CryptoOperations.Interface.Base;
using CryptoOperations.Interface.Enum;
using CryptoOperations.Interface.Sup;

namespace CryptoOperations.Proxy.Impl
{
  /// <summary> Implementaion of interface for hash operations for CryptoProvider </summary>
  public partial class CryptoOperationsHashImpl : ICryptoOperationsHash
  {
    unsafe ICPCrypto* _pCpCrypto;
    
    /// <summary>
    /// Keeps the raw provider pointer; nothing in this class releases it, so the caller owns it.
    /// </summary>
    public unsafe CryptoOperationsHashImpl(ICPCrypto* pCpCrypto)
    {
      this._pCpCrypto = pCpCrypto;
    }
  }
}
