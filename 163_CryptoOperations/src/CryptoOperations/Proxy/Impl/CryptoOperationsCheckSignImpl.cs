using CryptoOperations.Interface.Base;
using CryptoOperations.Interface.Enum;
using CryptoOperations.Interface.Sup;

namespace CryptoOperations.Proxy.Impl
{
  /// <summary> Implementaion of interface for checking Sign operations for CryptoProvider </summary>
  public partial class CryptoOperationsCheckSignImpl : ICryptoOperationsCheckSign
  {
    private unsafe ICPCrypto* _pCpCrypto;
    
    /// <summary>
    /// Stores the shared provider pointer as given; this class never frees it, so the caller owns
    /// it.
    /// </summary>
    public unsafe CryptoOperationsCheckSignImpl(ICPCrypto* pCpCrypto)
    {
      this._pCpCrypto = pCpCrypto;
    }
  }
}
