/*
 * Creates new signature description objects, either the plain kind or the kind that also carries
 * content, with no configuration or shared state.
 */
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.PackageDescription;

namespace ZalneTro.Factories
{
    internal class DigitalSignatureFactory : IDigitalSignatureFactory
    {
        public IDigitalSignatureWithContent CreateWithContent()
        {
            return new DigitalSignatureWithContent();
        }

        public IDigitalSignature Create()
        {
            return new DigitalSignature();
        }
    }
}
