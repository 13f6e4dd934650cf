/*
 * Processes Pfr packages through the base processor and carries the crypto provider name both
 * ways. Reading copies CryptoProviderType from the XML into the package model's
 * CryptoProviderName, and building copies it back, so a read-then-build round trip keeps the name.
 */
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments;
using ZalneTro.PackageDescription.Xml.Base;
using ZalneTro.PackageDescription.Xml.Pfr;
using ZalneTro.PackageProcessors.Base;

namespace ZalneTro.PackageProcessors.Pfr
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

        public override Abstractions.Abstract.DepartmentType Department => Departments.DepartmentType.Pfr;

        protected override void FillPackageFromXml(IPackage package, Package xmlPackage)
        {
            // A CryptoProviderInfo is always created after the base fill. When the XML has no
            // crypto provider element, only the name inside it is null, not the whole object.
            base.FillPackageFromXml(package, xmlPackage);
            package.CryptoProvider = new PackageDescription.CryptoProviderInfo
            {
                CryptoProviderName = xmlPackage.CryptoProvider?.CryptoProviderType
            };
        }

        protected override Package CreateCommonPackageDesc(IPackage package)
        {
            var res = base.CreateCommonPackageDesc(package);
            // Replaces whatever the base set for the crypto provider. A package without crypto
            // provider info yields an XML crypto provider whose type is null.
            res.CryptoProvider = new CryptoProviderInfo
            {
                CryptoProviderType = package.CryptoProvider?.CryptoProviderName,
            };
            return res;
        }
    }
}
