/*
 * Finds a certificate in a store by a string field. FindByString encodes the string to native
 * Unicode and pins it while CallApiFunc searches the store. It then passes the resulting context
 * handle to the certificate factory.
 */
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Extensions;
using IxdeTro.InternalInterfaces;
using IxdeTro.Model;

namespace IxdeTro.Helper.Static
{
    internal static partial class UnsafeFindCertInStore
    {
        /// <summary>
        /// Первый сертификат, у которого поле findType содержит строку str.
        /// </summary>
        private static unsafe X509CertificateTx FindByString(StoreHandle storeHandle, CertFindType findType, string str,
            IX509CertificateFactory certFactory, ILoggerAdapter logger)
        {
            SafeCertContextHandle safeCertContextHandle = null;
            var wideString = ConfirmedCast<string>(str).EncodeToNativeUnicode();
            // Pinning keeps the buffer's address fixed for the whole native search.
            fixed (byte* p = wideString)
            {
                CallApiFunc(storeHandle, findType, p, ref safeCertContextHandle, logger);
            }

            return certFactory.Create(safeCertContextHandle);
        }
    }
}
