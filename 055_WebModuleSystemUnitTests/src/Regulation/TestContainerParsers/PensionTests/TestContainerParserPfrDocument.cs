/*
 * Builds, before each test, the expected description of six PFR document-flow containers and runs
 * the inherited container check once per transaction type. InitTest sets the folder name, then,
 * inside a scoped service provider, takes the package and document factories from AppProvider and
 * fills ContainersInfo. Each entry is keyed by the general TransactionType converted from a PFR
 * transaction type. CreateContainerInfo gives every package the same doc-flow id, doc-flow type
 * and crypto provider, and CreateDocument fills each expected document. Each test method passes
 * one PFR transaction type to ContainerTest, and that value matches a key added in InitTest.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.PackageDescription;
using WebModuleSystem.UnitTests.ContainerInfos;
using Document = ZalneTro.Abstractions.Container.PackageDescription.IDocument;
using DocumentTransactionType = ZalneTro.Departments.PFR.DocFlow.Document.TransactionType;
using PfrDocumentType = ZalneTro.Departments.PFR.DocFlow.Document.DocumentType;
using PfrDocFlowType = ZalneTro.Departments.PFR.DocFlow.DocFlowType;

namespace WebModuleSystem.UnitTests.Regulation.TestContainerParsers.PensionTests
{
    class TestContainerParserPfrDocument : TestContainerParserCommon
    {
        /// <summary>
        /// Shared by all six packages built in CreateContainerInfo, so every expected container in
        /// this fixture carries the same doc-flow id.
        /// </summary>
        private const string PfrDocFlowId = "2579477e63b7168323b812ef73b7c462";

        /// <summary>
        /// NUnit runs this before every test, so ContainersInfo is rebuilt from scratch each time
        /// and no test sees entries left by another test.
        /// </summary>
        [SetUp]
        public override async Task InitTest()
        {
            // A verbatim string, so each backslash is part of the path and not an escape sequence;
            // it is set before the dictionary is filled.
            NameOfFolder = @"Docs\PensionDocs\Сведения о труд. деятельности";

            await this.ScopedServiceProvider(async (q) =>
            {
                var factoryPackage = AppProvider.GetService<IPackageFactory>();
                
                var factoryDoc = AppProvider.GetService<IDocumentFactory>(); 
                
                // A fresh dictionary keeps the six keys below unique, since Dictionary.Add throws
                // ArgumentException if the same transaction type is added twice.
                ContainersInfo = new Dictionary<TransactionType, ContainerInfo>();

                // Outgoing container: the sender has type "абонент", the receiver has type "ПФР",
                // and it holds four documents: report, encryption certificate, package inventory
                // and description.
                var documentInfo = CreateContainerInfo(factoryPackage,
                    "PFR_010-001-000116_PFR-001_d7f74fcc4ab1c4c4ca9b9ebfae1b8546_06_01.zip",
                    DocumentTransactionType.DocumentPFR,
                    new Subject() { Id = "010-001-000116", Type = "абонент" },
                    new Subject() { Id = "PFR-001", Type = "ПФР" });
                documentInfo.Documents.Add(CreateDocument(factoryDoc, PfrDocumentType.ReportPFR,
                    "1a0c4039fb9c1933e2444367852d8eff", "xml",
                    "ПФР_010-001-000116_СЗВ-ТД_20180919_E785F844-CF6E-4402-B49D-F848E9670123.XML.gz.enc"));
                documentInfo.Documents.Add(CreateDocument(factoryDoc, PfrDocumentType.EncryptionCertificate,
                    "e24b4df15fb690d8e9adacdee3f74108", "cert",
                    "3f91716c7f96dd027a9af79fa412876bb5aea7d5.der"));
                documentInfo.Documents.Add(CreateDocument(factoryDoc, PfrDocumentType.PackageInventoryPFR,
                    "b7e542d3e29ca2f89f66b18e7b6f4ed5", "xml",
                    "ПФР_010-001-000116_010001_ОСП_20200629_9b744832-49b2-c3e8-2d5e-19e6d8e22085.xml"));
                documentInfo.Documents.Add(CreateDocument(factoryDoc, PfrDocumentType.Description,
                    "65a34e6e51bc18dee9bbc08a3afe4ea0", "xml", ""));
                // The cast converts the PFR-specific transaction type to the general
                // TransactionType, which is both the dictionary key and the value stored on the
                // package.
                ContainersInfo.Add((TransactionType)DocumentTransactionType.DocumentPFR, documentInfo);

                // The confirmation goes to the same subscriber id from a third subject, and it
                // holds a single document.
                var confirmationInfo = CreateContainerInfo(factoryPackage,
                    "jalmevo_010-001-000116_cf9e49300b9fef0951014077d29761ef.zip",
                    DocumentTransactionType.OperatorConfirmation,
                    new Subject() { Id = "jalmevo", Type = "оператор" },
                    new Subject() { Id = "010-001-000116", Type = "абонент" });
                confirmationInfo.Documents.Add(CreateDocument(factoryDoc, PfrDocumentType.OperatorConfirmation,
                    "0e904a778ba9cc6f32dc63b43ad56208", "xml", ""));
                ContainersInfo.Add((TransactionType)DocumentTransactionType.OperatorConfirmation, confirmationInfo);

                // Sender and receiver are the reverse of the outgoing container's.
                var deliveryInfo = CreateContainerInfo(factoryPackage,
                    "PFR_PFR-001_010-001-000116_118b4cd4c0a4ed0b403deb2ca7521c66_06_03.zip",
                    DocumentTransactionType.DeliveryNotification,
                    new Subject() { Id = "PFR-001", Type = "ПФР" },
                    new Subject() { Id = "010-001-000116", Type = "абонент" });
                deliveryInfo.Documents.Add(CreateDocument(factoryDoc, PfrDocumentType.DeliveryNotification,
                    "1c684e44f3a46c55b4be54daf69d76db", "xml",
                    "ПФР_010-001-000115_101000_УОД_20200629_99a92886-f24a-4b52-b1cb-6502524538e0.xml.gz"));
                ContainersInfo.Add((TransactionType)DocumentTransactionType.DeliveryNotification, deliveryInfo);

                // The notice goes back from the subscriber to "PFR-001". It lists a
                // DeliveryNotification document with the same IdDoc as the one in the delivery
                // container, with no file name given.
                var notificationNoticeInfo = CreateContainerInfo(factoryPackage,
                    "010-001-000116_PFR-001_da794d74af81b1e2284033706f2c9fe7.zip",
                    DocumentTransactionType.NotificationNotice,
                    new Subject() { Id = "010-001-000116", Type = "абонент" },
                    new Subject() { Id = "PFR-001", Type = "ПФР" });
                notificationNoticeInfo.Documents.Add(CreateDocument(factoryDoc, PfrDocumentType.DeliveryNotification,
                    "1c684e44f3a46c55b4be54daf69d76db", "xml", ""));
                ContainersInfo.Add((TransactionType)DocumentTransactionType.NotificationNotice, notificationNoticeInfo);

                var processingResultInfo = CreateContainerInfo(factoryPackage,
                    "PFR_PFR-001_010-001-000116_46f6496bf793e855284f794479d4a6f1_06_05.zip",
                    DocumentTransactionType.ProcessingResult,
                    new Subject() { Id = "PFR-001", Type = "ПФР" },
                    new Subject() { Id = "010-001-000116", Type = "абонент" });
                processingResultInfo.Documents.Add(CreateDocument(factoryDoc, PfrDocumentType.RefusalNotification,
                    "5f4f4898cc8e0b5f30d45a2c411ee72d", "xml",
                    "ПФР_010-001-000115_101000_УОПП_20200629_66f97f3c-071c-4945-a7ed-c706e774080f.xml.gz"));
                ContainersInfo.Add((TransactionType)DocumentTransactionType.ProcessingResult, processingResultInfo);

                // Mirrors the notification notice: it reuses the refusal notification's IdDoc from
                // the processing-result container, and the subscriber is again the sender.
                var processingResultNoticeInfo = CreateContainerInfo(factoryPackage,
                    "010-001-000116_PFR-001_33df41b198b3f890f0a565a0c25398fb.zip",
                    DocumentTransactionType.ProcessingResultNotice,
                    new Subject() { Id = "010-001-000116", Type = "абонент" },
                    new Subject() { Id = "PFR-001", Type = "ПФР" });
                processingResultNoticeInfo.Documents.Add(CreateDocument(factoryDoc, PfrDocumentType.RefusalNotification,
                    "5f4f4898cc8e0b5f30d45a2c411ee72d", "xml", ""));
                ContainersInfo.Add((TransactionType)DocumentTransactionType.ProcessingResultNotice, processingResultNoticeInfo);
            });
        }

        /// <summary>
        /// Creates a new package from the factory for each container, then sets the fields shared
        /// by the whole fixture and the per-container transaction type, sender and receiver. The
        /// caller adds the documents afterwards.
        /// </summary>
        private static ContainerInfo CreateContainerInfo(IPackageFactory factoryPackage, string name, DocumentTransactionType transactionType, Subject sender, Subject receiver)
        {
            var containerInfo = new ContainerInfo()
            {
                Name = name,
                Package = factoryPackage.Create()
            };
            containerInfo.Package.DocFlowId = PfrDocFlowId;
            // The doc-flow type and the transaction type are both converted from PFR-specific
            // types to the general ones the package holds.
            containerInfo.Package.DocFlowType = (DocFlowType)PfrDocFlowType.Document;
            containerInfo.Package.TransactionType = (TransactionType)transactionType;
            containerInfo.Package.CryptoProvider = new CryptoProviderInfo()
            {
                CryptoProviderName = "Крипто-Про"
            };
            containerInfo.Package.Sender = sender;
            containerInfo.Package.Receiver = receiver;
            return containerInfo;
        }

        /// <summary>
        /// Builds one expected document. The factory picks the object by the general DocumentType,
        /// and the cast to IDocumentBase exposes the settable fields. The cast throws
        /// InvalidCastException if the created object does not implement that interface.
        /// </summary>
        private static Document CreateDocument(IDocumentFactory factoryDoc, PfrDocumentType documentType, string idDoc, string contentType, string originalFileName)
        {
            var document = factoryDoc.Create((DocumentType)documentType);
            var documentBase = (IDocumentBase)document;
            documentBase.IdDoc = idDoc;
            documentBase.ContentType = contentType;
            // Every expected document in this fixture is marked as neither compressed nor
            // encrypted.
            documentBase.IsDocCompress = false;
            documentBase.IsDocEncrypted = false;
            documentBase.OriginalFileName = originalFileName;
            return document;
        }

        /// <summary>
        /// Each test passes one PFR transaction type to the inherited ContainerTest; the same
        /// value, converted, is a key added in InitTest.
        /// </summary>
        [Test]
        public async Task PfrTestDocumentPFR_06_01()
        {
            await ContainerTest(DocumentTransactionType.DocumentPFR);
        }
        [Test]
        public async Task PfrTestOperatorConfirmation_06_02()
        {
            await ContainerTest(DocumentTransactionType.OperatorConfirmation);
        }
        [Test]
        public async Task PfrTestDeliveryNotification_06_03()
        {
            await ContainerTest(DocumentTransactionType.DeliveryNotification);
        }
        [Test]
        public async Task PfrTestNotificationNotice_06_04()
        {
            await ContainerTest(DocumentTransactionType.NotificationNotice);
        }
        [Test]
        public async Task PfrTestProcessingResult_06_05()
        {
            await ContainerTest(DocumentTransactionType.ProcessingResult);
        }
        [Test]
        public async Task PfrTestProcessingResultNotice_06_06()
        {
            await ContainerTest(DocumentTransactionType.ProcessingResultNotice);
        }
    }
}
