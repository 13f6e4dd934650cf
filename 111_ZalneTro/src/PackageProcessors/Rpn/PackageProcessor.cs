/*
 * Processes Rpn packages described with the Package XML type and overrides nothing beyond the
 * department. Apart from that package type, it matches OldFormatPackageProcessor, which also
 * reports Rpn.
 */
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments;
using ZalneTro.PackageDescription.Xml.Base;
using ZalneTro.PackageDescription.Xml.Rpn;
using ZalneTro.PackageProcessors.Base;

namespace ZalneTro.PackageProcessors.Rpn
{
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
        /// Shares this value with OldFormatPackageProcessor, so only the XML package type separates
        /// the two processors.
        /// </summary>
        public override Abstractions.Abstract.DepartmentType Department => Departments.DepartmentType.Rpn;
    }
}
