using CryptoOperations.Interface.Sup;
using CryptoOperations.Interface.Base;
using CryptoOperations.Interface.Enum;

namespace CryptoOperations.Proxy.Impl
{
  /// <summary> Implementaion of interface for Sign operations for CryptoProvider </summary>
  public partial class CryptoOperationsSignImpl : ICryptoOperationsSign
  {
    unsafe ICPCrypto* _pCpCrypto;
    
    /// <summary>
    /// Keeps the raw provider pointer; nothing in this class releases it, so the caller owns it.
    /// </summary>
    public unsafe CryptoOperationsSignImpl(ICPCrypto* pCpCrypto)
    {
      this._pCpCrypto = pCpCrypto;
    }
  }
}
