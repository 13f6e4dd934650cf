/*
 * Handles Fss packages, whose documents may carry PKCS#7 signatures in a separate list of the XML
 * Document. On reading, FillDocFromXml turns each entry of that list into a signature object
 * marked IsPkcs7Sign. On building, OnPackageBuildCreateDoc writes each marked signature's content
 * into the archive and lists it under the document. Other steps come from the base processor.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Helpers.PackageDescription;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments;
using ZalneTro.PackageDescription.Xml.Fss;
using ZalneTro.PackageProcessors.Base;

namespace ZalneTro.PackageProcessors.Fss
{
    internal class PackageProcessor : PackageProcessorWithContent<Package, Document>
    {
        private readonly ILogger<PackageProcessor> _logger;
        private readonly ITempManager _tempManager;

        public PackageProcessor(
            ILogger<PackageProcessor> logger,
            ILogger<PackageProcessorWithContent<Package, Document>> loggerBase1,
            ILogger<PackageProcessor<Package, Document>> loggerBase2,
            IXmlWithCacheSerializer xmlWithCacheSerializer, ITempManager tempManager,
            IDocumentFactory documentFactory, IDigitalSignatureFactory digitalSignatureFactory)
            : base(loggerBase1, loggerBase2, xmlWithCacheSerializer, tempManager, documentFactory,
                digitalSignatureFactory)
        {
            _logger = logger;
            _tempManager = tempManager;
        }

        public override Abstractions.Abstract.DepartmentType Department => Departments.DepartmentType.Fss;

        protected override TDoc FillDocFromXml<TDoc, TSign>(TDoc document, Document xmlDoc,
            Func<TSign> createSignFunc)
        {
            var res = base.FillDocFromXml(document, xmlDoc, createSignFunc);
            // Runs after the base fill, so PKCS#7 signatures are appended after any signatures the
            // base already placed in DigitalSignatures. Only the file name and the PKCS#7 flag are
            // set here; the signature content is not read in this method.
            foreach (var s in xmlDoc.Pkcs7DigitalSignature)
            {
                var sign = createSignFunc();
                sign.FileName = s.FileName;
                sign.IsPkcs7Sign = true;
                res.DigitalSignatures.Add(sign);
            }

            return res;
        }

        protected override async Task<Document> OnPackageBuildCreateDoc(IArchiveManager archiveManager,
            IDocumentWithContent dtoDoc)
        {
            var res = await base.OnPackageBuildCreateDoc(archiveManager, dtoDoc);
            // Returns the base result untouched when there are no signatures or none marked
            // IsPkcs7Sign, so the Pkcs7DigitalSignature list is not created for such documents.
            if (dtoDoc.DigitalSignatures == null) return res;
            if (!dtoDoc.DigitalSignatures.Any(q => q.IsPkcs7Sign)) return res;
            res.Pkcs7DigitalSignature ??= new();
            foreach (var info in dtoDoc.DigitalSignatures.Where(q => q.IsPkcs7Sign))
            {
                // Each marked signature is stored under a freshly generated container file name
                // rather than its own FileName. For example, two marked signatures yield two
                // archive entries and two list items naming them.
                var archiveFileName = PackageDescriptionHelper.GenerateContainerFileName();
                await archiveManager.LoadTo(archiveFileName, info.Content);
                res.Pkcs7DigitalSignature.Add(new()
                {
                    FileName = archiveFileName
                });
            }

            return res;
        }
    }
}
