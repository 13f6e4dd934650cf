/*
 * Supplies the signing certificate for an FSS direction by returning the sender certificate chosen
 * and validated in FssCertificateRequestBase, with its cache lookup and thumbprint selection.
 */
using System.Threading.Tasks;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Handlers.Requests;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Fss
{
    public class FssSignCertificateRequest : FssCertificateRequestBase, ISignCertificateRequest
    {
        public FssSignCertificateRequest(
            ICertificateCacheService<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow> certificateCacheService,
            ICertificateChooseService certificateChooseService,
            DirectionInfo directionInfo,
            IIxdeTro crossCrypto) : base(certificateCacheService, certificateChooseService, directionInfo, crossCrypto)
        {
        }

        /// <summary>
        /// The lookup itself is synchronous; because this method is async, any exception from it
        /// ends up in the returned task rather than being thrown at the call.
        /// </summary>
        public async Task<X509Certificate2Tx> GetCertificate()
        {
            return await Task.FromResult(GetClientCertificate());
        }
    }
}
