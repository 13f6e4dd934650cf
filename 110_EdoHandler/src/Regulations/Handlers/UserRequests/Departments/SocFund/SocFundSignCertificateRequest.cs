/*
 * Signing request for SocFund that returns the client certificate found and validated by the base
 * class.
 */
using System.Threading.Tasks;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Departments;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.SocFund
{
    internal class SocFundSignCertificateRequest : SocFundCertificateRequestBase, ISignCertificateRequest
    {
        public SocFundSignCertificateRequest(IIxdeTro crypto,
            DirectionInfo directionInfo) : base(directionInfo, crypto)
        {
        }

        /// <summary>
        /// Возвращает сертификат клиента
        /// </summary>
        public Task<X509Certificate2Tx> GetCertificate()
        {
            // GetClientCertificate runs before Task.FromResult, so its errors are thrown directly
            // by this method rather than stored in a faulted task.
            return Task.FromResult(GetClientCertificate());
        }
    }
}
