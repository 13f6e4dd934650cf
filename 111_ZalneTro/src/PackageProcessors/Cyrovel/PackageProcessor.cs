using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments;
using ZalneTro.PackageDescription.Xml.Base;
using ZalneTro.PackageDescription.Xml.Cyrovel;
using ZalneTro.PackageProcessors.Base;

namespace ZalneTro.PackageProcessors.Cyrovel
{
    /// <summary>
    /// Cyrovel package processor using the Cyrovel Package and Document XML types. Only the
    /// department differs from the base behaviour.
    /// </summary>
    internal class PackageProcessor : PackageProcessorWithContent<Package, Document>
    {
        public PackageProcessor(
            ILogger<PackageProcessorWithContent<Package, Document>> loggerBase1,
            ILogger<PackageProcessor<Package, Document>> loggerBase2,
            IXmlWithCacheSerializer xmlWithCacheSerializer, ITempManager tempManager,
            IDocumentFactory documentFactory, IDigitalSignatureFactory digitalSignatureFactory)
            : base(loggerBase1, loggerBase2, xmlWithCacheSerializer, tempManager, documentFactory,
                digitalSignatureFactory)
        {
        }

        /// <summary>
        /// Identifies this processor as the one for the Cyrovel department.
        /// </summary>
        public override Abstractions.Abstract.DepartmentType Department => Departments.DepartmentType.Cyrovel;
    }
}
