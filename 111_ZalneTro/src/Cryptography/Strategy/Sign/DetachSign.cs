/*
 * Detached PKCS#7 signing: the document content is left unchanged. The signature is written into a
 * temporary stream and added to the document's DigitalSignatures through the signature factory.
 * DetachCheckSign later verifies each such entry against the content.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Temp;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Cryptography.Strategy.Sign
{
    internal class DetachSign : BaseSign<ISignCertificateRequest>
    {
        private readonly IDigitalSignatureFactory _digitalSignatureFactory;

        public DetachSign(ISignCertificateRequest certRequest,
            ILogger<DetachSign> logger,
            IIxdeTro crypto,
            ITempManager tempManager,
            IDocumentContentManager documentContentManager,
            IDigitalSignatureFactory digitalSignatureFactory) :
            base(certRequest, logger, crypto, tempManager, documentContentManager)
        {
            _digitalSignatureFactory = digitalSignatureFactory;
        }

        protected override async Task<Stream> GetSignedStreamAsync(Stream docStream, Stream signedStream)
        {
            var cert = await SignCertRequest.GetCertificate();
            Crypto.Sign.Pkcs7.Sign(docStream, signedStream, cert, false);
            return signedStream;
        }

        /// <summary>
        /// Overrides the default replacement, so the document keeps its content. Each call appends
        /// one more signature, so signing twice leaves two entries.
        /// </summary>
        protected override Task UseSignedStreamAsync(Stream signedStream, IDocumentWithContent document)
        {
            // The new signature's Content is set to the temp stream, which is not disposed here.
            var sign = _digitalSignatureFactory.CreateWithContent();
            sign.Content = signedStream;

            document.DigitalSignatures.Add(sign);
            return Task.CompletedTask;
        }
    }
}
