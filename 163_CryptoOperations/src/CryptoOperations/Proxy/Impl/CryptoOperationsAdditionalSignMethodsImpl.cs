using CryptoOperations.Interface.Base;
using CryptoOperations.Interface.Enum;
using CryptoOperations.Interface.Sup;

namespace CryptoOperations.Proxy.Impl
{
  /// <summary> Implementaion of interface for additional signing methods for cryptoprovider </summary>
  public partial class CryptoOperationsAdditionalSignMethodsImpl : ICryptoOperationsAdditionalSignMethods
  {
    private unsafe ICPCrypto* _pCpCrypto;
    
    /// <summary>
    /// The pointer is stored without a null check and is never freed here, so its lifetime stays
    /// with the caller.
    /// </summary>
    public unsafe CryptoOperationsAdditionalSignMethodsImpl(ICPCrypto* pCpCrypto)
    {
      this._pCpCrypto = pCpCrypto;
    }
  }
}
