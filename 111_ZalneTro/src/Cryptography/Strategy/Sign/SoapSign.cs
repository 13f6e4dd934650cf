/*
 * SOAP signing strategy. It takes its own request type, fetches the whole set of certificates from
 * it and passes them all to the library's Soap.Sign. BaseSign handles loading the content, the
 * empty-result check and replacing the content.
 */
using System.IO;
using System.Threading.Tasks;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Temp;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Cryptography.Strategy.Sign
{
    internal class SoapSign : BaseSign<ISoapSignCertificateRequest>
    {
        public SoapSign(ILogger<SoapSign> logger,
            IIxdeTro crypto,
            ITempManager tempManager,
            IDocumentContentManager documentContentManager,
            ISoapSignCertificateRequest soapSignCertificateRequest) :
            base(soapSignCertificateRequest, logger, crypto, tempManager, documentContentManager) { }

        protected override async Task<Stream> GetSignedStreamAsync(Stream docStream, Stream signedStream)
        {
            // Unlike the other signers, which use one certificate, this passes the full set
            // through without a count check.
            var certs = await SignCertRequest.GetCertificates();
            Crypto.Sign.Soap.Sign(docStream, signedStream, certs);
            return signedStream;
        }
    }
}
