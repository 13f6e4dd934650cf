/*
 * XML signing strategy: a single certificate from the request signs the content through the
 * library's Xml.Sign. BaseSign then replaces the document's content with the signed output.
 */
using System;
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
    internal class XmlSign : BaseSign<ISignCertificateRequest>
    {
        public XmlSign(ISignCertificateRequest certRequest,
            ILogger<XmlSign> logger,
            IIxdeTro crypto,
            ITempManager tempManager,
            IDocumentContentManager documentContentManager) :
            base(certRequest, logger, crypto, tempManager, documentContentManager) { }

        protected override async Task<Stream> GetSignedStreamAsync(Stream docStream, Stream signedStream)
        {
            var cert = await SignCertRequest.GetCertificate();
            // The output goes into signedStream, the temp stream BaseSign created. That stream is
            // returned as is and later checked for zero length.
            Crypto.Sign.Xml.Sign(docStream, signedStream, cert);
            return signedStream;
        }
    }
}
