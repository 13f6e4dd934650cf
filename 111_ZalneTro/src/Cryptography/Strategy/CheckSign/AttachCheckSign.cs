/*
 * Verifies an attached PKCS#7 signature, where the signature container also holds the document.
 * BaseCheckSign loads and rewinds the content and interprets the verdict; this class supplies only
 * the library call.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Managers;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.CheckSignDto;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Cryptography.Strategy.CheckSign
{
    internal class AttachCheckSign : BaseCheckSign
    {
        public AttachCheckSign(IIxdeTro crypto, IDocumentContentManager docContentManager, ILogger<AttachCheckSign> logger) :
            base(crypto, docContentManager, logger) { }

        protected override IVerifyResult GetVerifyResult(Stream docStream)
        {
            return _crypto.VerifySign.Pkcs7.VerifyAttached(docStream, (IEnumerable<X509Certificate2Tx>)null);
        }
    }
}
