using Microsoft.Extensions.Logging;
using System.IO;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Strategy.CheckSign;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.CheckSignDto;

namespace ZalneTro.Cryptography.Strategy.CheckSign
{
    /// <summary>
    /// Представляет класс для проверки XML подписи
    /// </summary>
    internal class XmlCheckSign : BaseCheckSign
    {
        /// <summary>
        /// The base class holds the crypto service, content manager and logger. This class only
        /// chooses the XML verifier from _crypto.VerifySign for the document stream.
        /// </summary>
        public XmlCheckSign(
            IIxdeTro crypto,
            IDocumentContentManager documentContentManager,
            ILogger<XmlCheckSign> logger)
            : base(crypto, documentContentManager, logger)
        { }


        /// <summary>
        /// Вернуть результат проверки подписи документа формата XML
        /// </summary>
        protected override IVerifyResult GetVerifyResult(Stream docStream)
            => _crypto.VerifySign.Xml.Verify(docStream);
    }
}
