/*
 * Signs a content stream or a precomputed hash into a signed-data stream; isAttach defaults to
 * false and cspParams to null.
 */
namespace IxdeTro.InternalInterfaces
{
    using System.IO;
    using Interface.Data.InternalAbstract;
    using Interface.Data.ReenroleManager;

    internal interface ISignHelper
    {
        #region Подпись

        void MrSignEx(Stream contentToSign, Stream signedData, X509Certificate2Tx certInfo, bool isAttach = false, CspParams cspParams = null);

        void MrSignByHash(byte[] hashToSign, Stream signedData, X509Certificate2Tx certInfo);

        #endregion
    }
}
