/*
 * Describes eight exchange containers from one document flow of the
 * ConfirmationOfTheMainEconomicActivity type, and runs one test per container through the
 * inherited ContainerTest helper. Before each test, InitTest sets the folder name and builds
 * ContainersInfo, which maps a transaction type to the container name, package header and document
 * list for that step. Each test passes one transaction type, so every test is tied to one entry.
 * The files ending _5_1 to _5_8 match the test suffixes 05_01 to 05_08.
 */
using NUnit.Framework;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity;
using WebModuleSystem.UnitTests.ContainerInfos;
using DocFlowType = ZalneTro.Departments.FSS.DocFlow.DocFlowType;

namespace WebModuleSystem.UnitTests.Regulation.TestContainerParsers.FssTests
{
    /// <summary>
    /// Gets NameOfFolder, ContainersInfo, AppProvider, ScopedServiceProvider and ContainerTest from
    /// TestContainerParserCommon; the fixture only supplies the data and the test cases.
    /// </summary>
    internal class TestContainerParserFssCMEA : TestContainerParserCommon
    {
        /// <summary>
        /// NUnit runs a SetUp method before every test, so ContainersInfo is rebuilt from scratch
        /// each time and no test depends on what another test did or on the order they run in.
        /// </summary>
        [SetUp]
        public override async Task InitTest() 
        {
            // Set before any container is described; the verbatim string keeps the backslash as a
            // literal path separator.
            NameOfFolder = @"Docs\FssDocs\cir5";
            // The whole setup runs inside this callback and is awaited, so the dictionary is
            // filled before the test body calls ContainerTest.
            await ScopedServiceProvider(async q =>
            {
                // Both factories come from AppProvider inside the scoped callback, and every
                // package and document below is created through them.
                var packageFactory = AppProvider.GetService<IPackageFactory>();
                var documentFactory = AppProvider.GetService<IDocumentFactory>();

                // A new dictionary replaces whatever an earlier run left behind; Add throws on a
                // duplicate key, so each transaction type can describe only one container.
                ContainersInfo = new Dictionary<ZalneTro.Abstractions.Abstract.TransactionType, ContainerInfo>();

                // Step 1: the subscriber-side sender sends the request; a SystemSender is set as
                // well as Sender and Receiver.
                ContainerInfo containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax.7735040844_tax_1121477c7f97da7450c4d44e74022ac5_5_1.zip";
                containerInfo.Package = packageFactory.Create();
                
                // All eight containers carry this same DocFlowId and DocFlowType, which ties them
                // into one flow.
                containerInfo.Package.DocFlowId = "189a4a4057b1283f9f94387f514055d8";
                containerInfo.Package.DocFlowType = DocFlowType.ConfirmationOfTheMainEconomicActivity;
                containerInfo.Package.TransactionType = TransactionType.RequestPOVED;
                containerInfo.Package.Sender = new ZalneTro.PackageDescription.Subject() { Id = "tax.7735040844", Type = "абонент" };
                containerInfo.Package.SystemSender = new ZalneTro.PackageDescription.Subject() { Id = "tax", Type = "оператор" };
                containerInfo.Package.Receiver = new ZalneTro.PackageDescription.Subject() { Id = "tax", Type = "оператор" };

                // The request container holds two documents: the request itself and a Description
                // document that has no OriginalFileName.
                var doc = documentFactory.Create(DocumentType.RequestPOVED);
                doc.IdDoc = "77e2417e28b5ad5c375af5079c697e59";
                doc.ContentType = "SOAP_XML";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "REQOVED_7735040844_2019_12_17_86fcc6a6-dd6a-4ddf-93d7-5115188e40ee_request.xml";

                // Documents are added in the order they are built, so the request comes before the
                // Description in the list.
                containerInfo.Documents.Add(doc);

                // The doc variable is reused; it now holds the object returned by this Create
                // call, and the request added above stays in the list.
                doc = documentFactory.Create(DocumentType.Description);
                doc.IdDoc = "8aad4b03769cdbc2a2025a6568f64daa";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                
                containerInfo.Documents.Add(doc);

                // Keyed by the transaction type written into the package, so the dictionary key
                // and Package.TransactionType agree for every entry.
                ContainersInfo.Add(TransactionType.RequestPOVED, containerInfo);

                // Step 2: a new ContainerInfo is created, so this entry shares no object with step
                // 1; sender and receiver are swapped and no SystemSender is set.
                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax_tax.7735040844_7483a423157c428c8773d64a16fe84c8_5_2.zip";
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "189a4a4057b1283f9f94387f514055d8";
                containerInfo.Package.DocFlowType = DocFlowType.ConfirmationOfTheMainEconomicActivity;
                containerInfo.Package.TransactionType = TransactionType.OperatorConfirmation;
                containerInfo.Package.Sender = new ZalneTro.PackageDescription.Subject() { Id = "tax", Type = "оператор" };
                containerInfo.Package.Receiver = new ZalneTro.PackageDescription.Subject() { Id = "tax.7735040844", Type = "абонент" };

                doc = documentFactory.Create(DocumentType.OperatorConfirmation);
                doc.IdDoc = "98272f08d7834cab8049848c9b5c1724";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "ПодтверждениеОператора.xml";

                containerInfo.Documents.Add(doc);
                ContainersInfo.Add(TransactionType.OperatorConfirmation, containerInfo);

                // Step 3: the operator sends a Quittance document with a SOAP_XML content type.
                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax_tax.7735040844_35ace8d5a80149d7b10bfdabffdc3d51_5_3.zip";
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "189a4a4057b1283f9f94387f514055d8";
                containerInfo.Package.DocFlowType = DocFlowType.ConfirmationOfTheMainEconomicActivity;
                containerInfo.Package.TransactionType = TransactionType.DownloadQuittance;
                containerInfo.Package.Sender = new ZalneTro.PackageDescription.Subject() { Id = "tax", Type = "оператор" };
                containerInfo.Package.Receiver = new ZalneTro.PackageDescription.Subject() { Id = "tax.7735040844", Type = "абонент" };

                doc = documentFactory.Create(DocumentType.Quittance);
                doc.IdDoc = "25e343dd974a46cbb5d7a010219ef072";
                doc.ContentType = "SOAP_XML";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "Квитанция.xml";

                containerInfo.Documents.Add(doc);
                ContainersInfo.Add(TransactionType.DownloadQuittance, containerInfo);

                // Step 4: the subscriber sends back a confirmation of the quittance; its document
                // is again of type Quittance and has no OriginalFileName.
                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax.7735040844_tax_5ec64e972ca2f55d833ae685e7987ccd_5_4.zip";
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "189a4a4057b1283f9f94387f514055d8";
                containerInfo.Package.DocFlowType = DocFlowType.ConfirmationOfTheMainEconomicActivity;
                containerInfo.Package.TransactionType = TransactionType.DownloadQuittanceConfirmation;
                containerInfo.Package.Sender = new ZalneTro.PackageDescription.Subject() { Id = "tax.7735040844", Type = "абонент" };
                containerInfo.Package.Receiver = new ZalneTro.PackageDescription.Subject() { Id = "tax", Type = "оператор" };

                doc = documentFactory.Create(DocumentType.Quittance);
                doc.IdDoc = "baf44c818d9465ddf30b93716259fa8a";
                doc.ContentType = "SOAP_XML";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;

                containerInfo.Documents.Add(doc);
                ContainersInfo.Add(TransactionType.DownloadQuittanceConfirmation, containerInfo);

                // Step 5: the operator sends a ProcessingNotice.
                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax_tax.7735040844_4f57fec46f78451786367dac2914d89f_5_5.zip";
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "189a4a4057b1283f9f94387f514055d8";
                containerInfo.Package.DocFlowType = DocFlowType.ConfirmationOfTheMainEconomicActivity;
                containerInfo.Package.TransactionType = TransactionType.ProcessingNotice;
                containerInfo.Package.Sender = new ZalneTro.PackageDescription.Subject() { Id = "tax", Type = "оператор" };
                containerInfo.Package.Receiver = new ZalneTro.PackageDescription.Subject() { Id = "tax.7735040844", Type = "абонент" };

                doc = documentFactory.Create(DocumentType.ProcessingNotice);
                doc.IdDoc = "a1bc9a835264480da83e1d0ebef7f76a";
                doc.ContentType = "SOAP_XML";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "ИзвещениеОбОбработке.xml";

                containerInfo.Documents.Add(doc);
                ContainersInfo.Add(TransactionType.ProcessingNotice, containerInfo);

                // Step 6: the subscriber sends a request for the result; like step 1, this
                // container also sets SystemSender.
                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax.7735040844_tax_c7254f31699eb7403bc570534a1d8652_5_6.zip";
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "189a4a4057b1283f9f94387f514055d8";
                containerInfo.Package.DocFlowType = DocFlowType.ConfirmationOfTheMainEconomicActivity;
                containerInfo.Package.TransactionType = TransactionType.RequestResult;
                containerInfo.Package.Sender = new ZalneTro.PackageDescription.Subject() { Id = "tax.7735040844", Type = "абонент" };
                containerInfo.Package.SystemSender = new ZalneTro.PackageDescription.Subject() { Id = "tax", Type = "оператор" };
                containerInfo.Package.Receiver = new ZalneTro.PackageDescription.Subject() { Id = "tax", Type = "оператор" };

                doc = documentFactory.Create(DocumentType.RequestResult);
                doc.IdDoc = "b8ab4deccfa4af93f2d69cfc00672b0e";
                doc.ContentType = "SOAP_XML";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "ЗапросРезультата.xml";

                containerInfo.Documents.Add(doc);
                ContainersInfo.Add(TransactionType.RequestResult, containerInfo);

                // Step 7: the operator returns the ResultOfRequestPOVED document.
                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax_tax.7735040844_e33bf78495ac417dad000931cca4e198_5_7.zip";
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "189a4a4057b1283f9f94387f514055d8";
                containerInfo.Package.DocFlowType = DocFlowType.ConfirmationOfTheMainEconomicActivity;
                containerInfo.Package.TransactionType = TransactionType.ResultOfRequestPOVED;
                containerInfo.Package.Sender = new ZalneTro.PackageDescription.Subject() { Id = "tax", Type = "оператор" };
                containerInfo.Package.Receiver = new ZalneTro.PackageDescription.Subject() { Id = "tax.7735040844", Type = "абонент" };

                doc = documentFactory.Create(DocumentType.ResultOfRequestPOVED);
                doc.IdDoc = "382c58280ae14f5dbc78fb24f69b198a";
                doc.ContentType = "SOAP_XML";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "РезультатЗапросаПОВЭД.xml";

                containerInfo.Documents.Add(doc);
                ContainersInfo.Add(TransactionType.ResultOfRequestPOVED, containerInfo);

                // Step 8: the subscriber confirms the result; no SystemSender is set, as in steps
                // 2 to 5 and 7.
                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax.7735040844_tax_4cea42392b997754467ead6a7bc1a3d7_5_8.zip";
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "189a4a4057b1283f9f94387f514055d8";
                containerInfo.Package.DocFlowType = DocFlowType.ConfirmationOfTheMainEconomicActivity;
                containerInfo.Package.TransactionType = TransactionType.ResultOfRequestConfirmation;
                containerInfo.Package.Sender = new ZalneTro.PackageDescription.Subject() { Id = "tax.7735040844", Type = "абонент" };
                containerInfo.Package.Receiver = new ZalneTro.PackageDescription.Subject() { Id = "tax", Type = "оператор" };

                // The document type is ResultOfRequestPOVED although the transaction type is
                // ResultOfRequestConfirmation, and no OriginalFileName is set.
                doc = documentFactory.Create(DocumentType.ResultOfRequestPOVED);
                doc.IdDoc = "f75940545b9fcc05a52d6b66d0f657be";
                // This is the only document here whose ContentType is "unknown"; the others use
                // "SOAP_XML" or "xml".
                doc.ContentType = "unknown";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;

                containerInfo.Documents.Add(doc);
                // After this line the dictionary holds eight entries, one for each transaction
                // type used by the tests below.
                ContainersInfo.Add(TransactionType.ResultOfRequestConfirmation, containerInfo);
            });
        }

        /// <summary>
        /// Each test passes a transaction type that InitTest registered as a key in ContainersInfo;
        /// a type that was never added has no matching entry.
        /// </summary>
        [Test]
        public async Task FssTestRequestPOVED_05_01()
        {
            // Covers the only container built with two documents.
            await ContainerTest(TransactionType.RequestPOVED);
        }

        [Test]
        public async Task FssTestOperatorConfirmation_05_02()
        {
            await ContainerTest(TransactionType.OperatorConfirmation);
        }

        [Test]
        public async Task FssTestDownloadQuittance_05_03()
        {
            await ContainerTest(TransactionType.DownloadQuittance);
        }

        [Test]
        public async Task FssTestDownloadQuittanceConfirmation_05_04()
        {
            await ContainerTest(TransactionType.DownloadQuittanceConfirmation);
        }

        [Test]
        public async Task FssTestProcessingNotice_05_05()
        {
            await ContainerTest(TransactionType.ProcessingNotice);
        }

        [Test]
        public async Task FssTestRequestResult_05_06()
        {
            await ContainerTest(TransactionType.RequestResult);
        }

        [Test]
        public async Task FssTestResultOfRequestPOVED_05_07()
        {
            await ContainerTest(TransactionType.ResultOfRequestPOVED);
        }

        [Test]
        public async Task FssTestResultOfRequestConfirmation_05_08()
        {
            // Covers the last step of the flow, the container whose document has the "unknown"
            // content type.
            await ContainerTest(TransactionType.ResultOfRequestConfirmation);
        }
    }
}
