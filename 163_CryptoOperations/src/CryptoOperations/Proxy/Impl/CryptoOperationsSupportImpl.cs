using CryptoOperations.Interface.Base;
using CryptoOperations.Interface.Enum;
using CryptoOperations.Interface.Sup;

namespace CryptoOperations.Proxy.Impl
{
  /// <summary> Implementaion of some support methods for CryptoProvider </summary>
  public partial class CryptoOperationsSupportImpl : ICryptoOperationsSupport
  {
    /// <summary>
    /// Keeps the raw provider pointer; nothing in this class releases it, so the caller owns it.
    /// </summary>
    public unsafe CryptoOperationsSupportImpl(ICPCrypto* pCpCrypto)
    {
      this._pCpCrypto = pCpCrypto;
    }

    unsafe ICPCrypto* _pCpCrypto;
  }
}
