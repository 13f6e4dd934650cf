/*
 * Describes, before each test, one expected RPN report container and checks it through the
 * inherited ContainerTest. InitTest points NameOfFolder at the folder of created containers and
 * takes the package and document factories inside a scoped service provider. It then builds a
 * single ContainerInfo keyed by the RPN report transaction type. The package gets its doc-flow id,
 * type, sender and receiver, and CreateDocument adds four documents in order: the report, two
 * image applications and a description.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.PackageDescription;
using Document = ZalneTro.Abstractions.Container.PackageDescription.IDocument;
using RpnDocFlowType = ZalneTro.Departments.RPN.DocFlow.DocFlowType;
using RpnDocumentType = ZalneTro.Departments.RPN.DocFlow.Report.DocumentType;
using RpnTransactionType = ZalneTro.Departments.RPN.DocFlow.Report.TransactionType;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using WebModuleSystem.UnitTests.ContainerInfos;
using NUnit.Framework;

namespace WebModuleSystem.UnitTests.Regulation.TestContainerParsers.RpnContainerCreatorTests
{
    class TestContainerCreatorParserRpn : TestContainerParserCommon
    {
        [SetUp]
        public override async Task InitTest()
        {
            // A verbatim string, so the backslash stays part of the path.
            NameOfFolder = @"Docs\ТестыСозданныхКонтейнеров";
            
            await this.ScopedServiceProvider(async (q) => 
            {
                var factoryPackage = AppProvider.GetService<IPackageFactory>();
                
                var factoryDoc = AppProvider.GetService<IDocumentFactory>();

                // A new dictionary on every setup run keeps the single Add below from throwing on
                // a duplicate key.
                ContainersInfo = new Dictionary<TransactionType, ContainerInfo>();

                // The package is filled inline here, and no crypto provider is assigned to it.
                var reportInfo = new ContainerInfo()
                {
                    Name = "ResultRpn.zip",
                    Package = factoryPackage.Create()
                };
                reportInfo.Package.DocFlowId = "6adec52c20544a1e931524d8d1f14c6e";
                reportInfo.Package.DocFlowType = (DocFlowType)RpnDocFlowType.Report;
                reportInfo.Package.TransactionType = (TransactionType)RpnTransactionType.ReportRPN;
                reportInfo.Package.Sender = new Subject() 
                {
                    Id = "tax.7713637902771301001",
                    Type = "абонент"
                };
                reportInfo.Package.Receiver = new Subject()
                {
                    Id = "rpn",
                    Type = "РПН"
                };

                // These content types carry a leading dot (".xml", ".jpg"), while the description
                // document further down uses "xml" without one.
                reportInfo.Documents.Add(CreateDocument(factoryDoc, (DocumentType)RpnDocumentType.ReportRPN,
                    "d1f7ed67ccc24060ab43b93dd8f83d0c", ".xml", "2tp_waste_30-12-2021_16-05-14.xml"));

                // Both Application documents have the same type and differ only by IdDoc and file
                // name. They are appended to the same Documents list in this order.
                reportInfo.Documents.Add(CreateDocument(factoryDoc, (DocumentType)RpnDocumentType.Application,
                    "22200599-5258-44f9-a0c4-9a0442553507", ".jpg", "Garmin.jpg"));

                reportInfo.Documents.Add(CreateDocument(factoryDoc, (DocumentType)RpnDocumentType.Application,
                    "79bc62fe-885f-423b-99f8-ce5190c7e2c8", ".jpg", "Снимок экрана 2022-02-16 172056.jpg"));

                reportInfo.Documents.Add(CreateDocument(factoryDoc, (DocumentType)RpnDocumentType.Description,
                    "cd8d3fbf8ff14cc6ae1b535a6654c473", "xml", "TR_OTCHRPN.xml"));

                ContainersInfo.Add((TransactionType)RpnTransactionType.ReportRPN, reportInfo);
            });
        }

        /// <summary>
        /// Takes the general DocumentType directly, so callers cast the RPN document type before
        /// the call. The IDocumentBase cast throws InvalidCastException if the factory returns an
        /// object without that interface.
        /// </summary>
        private static Document CreateDocument(IDocumentFactory factoryDoc, DocumentType documentType, string idDoc, string contentType, string originalFileName)
        {
            var document = factoryDoc.Create(documentType);
            var documentBase = (IDocumentBase)document;
            documentBase.IdDoc = idDoc;
            documentBase.ContentType = contentType;
            documentBase.IsDocCompress = false;
            documentBase.IsDocEncrypted = false;
            documentBase.OriginalFileName = originalFileName;
            return document;
        }

        /// <summary>
        /// Runs the inherited check for the only transaction type this fixture registers in
        /// ContainersInfo.
        /// </summary>
        [Test]
        public async Task RpnTestReportRPN()
        {
            await ContainerTest(RpnTransactionType.ReportRPN);
        }
    }
}
