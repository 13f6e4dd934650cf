/*
 * Reads and writes Fns packages with the shared base processor over the Fns Package and Document
 * XML types and reports the Fns department. It adds one step when filling a package from XML: it
 * copies the special-operator subject.
 */
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments;
using ZalneTro.PackageDescription.Xml.Base;
using ZalneTro.PackageDescription.Xml.Fns;
using ZalneTro.PackageProcessors.Base;

namespace ZalneTro.PackageProcessors.Fns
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

        public override Abstractions.Abstract.DepartmentType Department => Departments.DepartmentType.Fns;

        protected override void FillPackageFromXml(IPackage package, Package xmlPackage)
        {
            // The base fill runs first, so the special operator is set on a package that already
            // holds the common fields. The subject is parsed by the base class's
            // ParseSubjectFromXml.
            base.FillPackageFromXml(package, xmlPackage);
            package.SpecialOperator = ParseSubjectFromXml(xmlPackage.SpecialOperator);
        }
    }
}
