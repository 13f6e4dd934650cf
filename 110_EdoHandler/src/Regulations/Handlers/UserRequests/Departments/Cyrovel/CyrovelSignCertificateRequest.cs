/*
 * Supplies the base class's validated personal certificate for signing a Cyrovel route, and since
 * GetCertificate is not async, a lookup failure is thrown from the call itself rather than placed
 * in the returned task.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using EdoHandler.Regulations.Models.DirectionsInfo;
using IxdeTro.Interface.Base;
using ZalneTro.Abstractions.Handlers.Requests;
using IxdeTro.Interface.Data.InternalAbstract;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Cyrovel
{
    internal class CyrovelSignCertificateRequest : 
        CyrovelCertificateRequestBase, ISignCertificateRequest
    {
        public CyrovelSignCertificateRequest(IIxdeTro crypto, DirectionInfo directionInfo) : base(directionInfo, crypto)
        {
        }

        public Task<X509Certificate2Tx> GetCertificate()
        {
            return Task.FromResult(GetClientCertificate());
        }
    }
}
