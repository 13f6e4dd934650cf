/*
 * Processes Rpn packages described with the OldPackage XML type and keeps all base behaviour. It
 * reports the same Rpn department as the PackageProcessor in this namespace, so the department
 * value alone does not tell the two apart. The generic package type given to the base class is the
 * only difference between them.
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
    internal class OldFormatPackageProcessor : PackageProcessorWithContent<OldPackage, Document>
    {
        public OldFormatPackageProcessor(
            ILogger<PackageProcessorWithContent<OldPackage, Document>> loggerBase1,
            ILogger<PackageProcessor<OldPackage, Document>> loggerBase2,
            IXmlWithCacheSerializer xmlWithCacheSerializer, ITempManager tempManager,
            IDocumentFactory documentFactory, IDigitalSignatureFactory digitalSignatureFactory)
            : base(loggerBase1, loggerBase2, xmlWithCacheSerializer, tempManager, documentFactory,
                digitalSignatureFactory)
        {
        }

        public override Abstractions.Abstract.DepartmentType Department => Departments.DepartmentType.Rpn;
    }
}
