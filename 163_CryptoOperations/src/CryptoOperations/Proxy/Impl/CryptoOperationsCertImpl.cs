using CryptoOperations.Interface.Base;
using CryptoOperations.Interface.Enum;
using CryptoOperations.Interface.Sup;

namespace CryptoOperations.Proxy.Impl
{
  /// <summary> Implementaion of interface for certificate operations for CryptoProvider </summary>
  public partial class CryptoOperationsCertImpl : ICryptoOperationsCert
  {
    /// <summary>
    /// Keeps the raw provider pointer; nothing in this class releases it, so the caller owns it.
    /// </summary>
    public unsafe CryptoOperationsCertImpl(ICPCrypto* pCpCrypto)
    {
      this._pCpCrypto = pCpCrypto;
    }

    unsafe ICPCrypto* _pCpCrypto;
  }
}
