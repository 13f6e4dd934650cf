using IxdeTro.Interface.Base;
using IxdeTro.Interface.Exceptions;

namespace IxdeTro.DI
{
    /// <summary>
    /// Registered when no enquirer is supplied, so a call fails with NO_INIT instead of a null
    /// reference.
    /// </summary>
    internal class ContainerNameEnquirerStub : ICrossCryptoContainerNameEnquirer
    {
        public string EnquireContainerName(string previousContainerName)
        {
            throw new IxdeTroException(ErrorCodes.TX_CRYPTO_CONTEXT_NAME_INTERFACE_NO_INIT, "При создании объекта интерфейса IIxdeTro не был передан интерфейс ICrossCryptoContainerNameEnquirer", 0);
        }
    }
}
