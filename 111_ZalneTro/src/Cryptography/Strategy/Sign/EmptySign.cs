/*
 * No-op signing strategy: Sign reports success at once without touching the document. Both
 * constructors, with or without a certificate request, build the same inert object.
 */
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Abstractions.Strategy.Sign;

namespace ZalneTro.Cryptography.Strategy.Sign
{
    internal class EmptySign : ISign
    {
        public EmptySign() { }

        public EmptySign(ISignCertificateRequest signCertificatesRequest) { }

        public Task<bool> Sign(TransactionType transaction, IDocumentWithContent document)
        {
            return Task.FromResult(true);
        }
    }
}
