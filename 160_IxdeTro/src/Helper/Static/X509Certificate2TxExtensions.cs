/*
 * Extension methods that read the CERT_CONTEXT behind an X509Certificate2Tx's InnerHandle, and the
 * CERT_INFO it points to, as managed copies. The handle must stay alive during the call, and
 * pointer fields in the copies still refer to native memory.
 */
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using System.Runtime.InteropServices;
using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Helper.Static
{
    internal static class X509Certificate2TxExtensions
    {
        public static CERT_CONTEXT GetCertContext(this X509Certificate2Tx cert)
        {
            return (CERT_CONTEXT)Marshal.PtrToStructure(cert.InnerHandle.DangerousGetHandle(), typeof(CERT_CONTEXT));
        }

        public static CERT_INFO GetCertInfo(this X509Certificate2Tx cert)
        {
            var certContext = (CERT_CONTEXT)Marshal.PtrToStructure(cert.InnerHandle.DangerousGetHandle(), typeof(CERT_CONTEXT));
            return (CERT_INFO)Marshal.PtrToStructure(certContext.pCertInfo, typeof(CERT_INFO));
        }
    }
}
