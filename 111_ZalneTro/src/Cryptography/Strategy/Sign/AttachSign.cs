/*
 * Attached PKCS#7 signing: the single certificate from the request signs the document. BaseSign
 * then replaces the document's content with the resulting container.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Helper.Static.Common.Stream;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Handlers.Requests;
using IxdeTro.Interface.Base;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Managers;

namespace ZalneTro.Cryptography.Strategy.Sign
{
    internal class AttachSign : BaseSign<ISignCertificateRequest>
    {
        public AttachSign(ISignCertificateRequest certRequest,
            ILogger<AttachSign> logger,
            IIxdeTro crypto,
            ITempManager tempManager,
            IDocumentContentManager documentContentManager) :
            base(certRequest, logger, crypto, tempManager, documentContentManager) { }

        protected override async Task<Stream> GetSignedStreamAsync(Stream docStream, Stream signedStream)
        {
            var cert = await SignCertRequest.GetCertificate();
            // The true flag is the only difference from DetachSign's call, which passes false.
            Crypto.Sign.Pkcs7.Sign(docStream, signedStream, cert, true);
            return signedStream;
        }
    }
}
