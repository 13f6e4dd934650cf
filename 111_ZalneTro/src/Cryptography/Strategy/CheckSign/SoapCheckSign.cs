using Microsoft.Extensions.Logging;
using System.IO;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Strategy.CheckSign;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.CheckSignDto;

namespace ZalneTro.Cryptography.Strategy.CheckSign
{
    /// <summary>
    /// Представляет класс для проверки SOAP подписи документа
    /// </summary>
    internal class SoapCheckSign : BaseCheckSign
    {
        /// <summary>
        /// The base class holds the crypto service, content manager and logger. This class only
        /// chooses the SOAP verifier from _crypto.VerifySign for the document stream.
        /// </summary>
        public SoapCheckSign(IIxdeTro crypto,
            IDocumentContentManager docContentManager,
            ILogger<SoapCheckSign> logger)
            : base(crypto, docContentManager, logger) { }

        /// <summary>
        /// Вернуть результат проверки подписи документа формата SOAP
        /// </summary>
        protected override IVerifyResult GetVerifyResult(Stream docStream) =>
            _crypto.VerifySign.Soap.Verify(docStream);
    }
}
