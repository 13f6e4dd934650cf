/*
 * Before each test, builds the expected description of every container in one report document flow
 * stored under the Docs\FssDocs\cir1 folder, then checks each container by its transaction type.
 * InitTest gets the package and document factories from AppProvider. For each transaction it fills
 * a new ContainerInfo with a zip file name, the shared flow id, flow and transaction types, sender
 * and receiver subjects and the expected documents. It stores each one in ContainersInfo under its
 * transaction type. Each test method hands one transaction type to the inherited ContainerTest, so
 * every type a test passes must be one that InitTest added.
 */
using NUnit.Framework;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.PackageDescription;
using WebModuleSystem.UnitTests.ContainerInfos;
using Report = ZalneTro.Departments.FSS.DocFlow.Report;

namespace WebModuleSystem.UnitTests.Regulation.TestContainerParsers.FssTests
{
    /// <summary>
    /// NameOfFolder, ContainersInfo, AppProvider, ScopedServiceProvider and ContainerTest all come
    /// from TestContainerParserCommon; this class only supplies the folder and the expected data
    /// for one report flow.
    /// </summary>
    class TestContainerParserFssReport : TestContainerParserCommon
    {
        /// <summary>
        /// NUnit runs this before every test, so ContainersInfo is replaced by a new dictionary
        /// each time and changes one test makes to a container cannot reach another test.
        /// </summary>
        [SetUp]
        public override async Task InitTest()
        {
            // Relative folder handed to the inherited test code; the verbatim string keeps the
            // backslashes literal.
            NameOfFolder = @"Docs\FssDocs\cir1";
            // The setup runs inside the delegate given to ScopedServiceProvider and is awaited, so
            // the dictionary is complete before the test body starts.
            await ScopedServiceProvider(async q =>
            {
                // Both factories are taken from AppProvider, not from the delegate's argument; if
                // a service is not registered GetService returns null and the first Create call on
                // it throws.
                var pacggeFactory = AppProvider.GetService<IPackageFactory>();
                var docFactory = AppProvider.GetService<IDocumentFactory>();

                // Keyed by the shared TransactionType, so Add throws ArgumentException if two
                // containers use the same transaction type; the six entries below each use a
                // different one.
                ContainersInfo = new System.Collections.Generic.Dictionary<TransactionType, ContainerInfo>();

                var containerInfo = new ContainerInfo();
                // After the prefix, the name gives the sender id first and the receiver id second,
                // matching Sender and Receiver below; every container name in this flow keeps that
                // order.
                containerInfo.Name = "FSS_tax.3101011870_tax_fd804edcbbbc19f6860b5af45138a6c2_1_1.zip";
                containerInfo.Package = pacggeFactory.Create();
                // All six containers carry this same DocFlowId, which ties them to one document
                // flow.
                containerInfo.Package.DocFlowId = "bb4b41a4b997143ec4a94777fb06413f";
                // Department-specific values are cast to the shared DocFlowType and
                // TransactionType types that the package exposes.
                containerInfo.Package.DocFlowType = (DocFlowType)(ZalneTro.Departments.FSS.DocFlow.DocFlowType.Report);
                containerInfo.Package.TransactionType = (TransactionType)(ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.Report);

                containerInfo.Package.Sender = (new Subject() { Id = "tax.3101011870", Type = "абонент" });
                // Only this first container sets SystemSender; the later containers set just
                // Sender and Receiver.
                containerInfo.Package.SystemSender = (new Subject() { Id = "tax", Type = "оператор" });

                containerInfo.Package.Receiver = (new Subject() { Id = "tax", Type = "оператор" });

                // Main report document; its IdDoc, content type, compression and encryption flags
                // and original file name are the values this test data expects for it.
                var document = docFactory.Create((DocumentType)Report.DocumentType.Report);
                document.IdDoc = @"391e414c968b486af39c9d7a57996ff3";
                document.ContentType = @"unknown";
                document.IsDocCompress = false;
                document.IsDocEncrypted = false;
                document.OriginalFileName = @"3101011870_2021_12.ef4";
                containerInfo.Documents.Add(document);

                // This description document gets no OriginalFileName, unlike the report document
                // before it.
                document = docFactory.Create((DocumentType)Report.DocumentType.Description);
                document.IdDoc = @"b66c41223bb44febe766d220544ab037";
                document.ContentType = @"xml";
                document.IsDocCompress = false;
                document.IsDocEncrypted = false;
                containerInfo.Documents.Add(document);

                // The dictionary key is the same transaction value as the package's
                // TransactionType, cast to the shared type.
                ContainersInfo.Add((TransactionType)Report.TransactionType.Report, containerInfo);


                // In the replies from the operator the direction is reversed: the operator id
                // sends and the subscriber id receives, and the name segments swap to match.
                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax_tax.3101011870_88eebee6eff8443a8b5ae9d6d9b3705c_1_2.zip";
                containerInfo.Package = pacggeFactory.Create();
                containerInfo.Package.DocFlowId = "bb4b41a4b997143ec4a94777fb06413f";
                containerInfo.Package.DocFlowType = (DocFlowType)(ZalneTro.Departments.FSS.DocFlow.DocFlowType.Report);
                containerInfo.Package.TransactionType = (TransactionType)(ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.OperatorConfirmation);

                containerInfo.Package.Sender = (new Subject() { Id = "tax", Type = "оператор" });

                containerInfo.Package.Receiver = (new Subject() { Id = "tax.3101011870", Type = "абонент" });

                document = docFactory.Create((DocumentType)Report.DocumentType.OperatorConfirmation);
                document.IdDoc = @"f5275ec295744c6a9fbe53ee901383eb";
                document.ContentType = @"xml";
                document.IsDocCompress = false;
                document.IsDocEncrypted = false;
                document.OriginalFileName = @"подтверждениеОператора.xml";
                containerInfo.Documents.Add(document);

                ContainersInfo.Add((TransactionType)Report.TransactionType.OperatorConfirmation, containerInfo);

                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax_tax.3101011870_01beb3b3a5114be892cdb7e830980a52_1_3.zip";
                containerInfo.Package = pacggeFactory.Create();
                containerInfo.Package.DocFlowId = "bb4b41a4b997143ec4a94777fb06413f";
                containerInfo.Package.DocFlowType = (DocFlowType)(ZalneTro.Departments.FSS.DocFlow.DocFlowType.Report);
                containerInfo.Package.TransactionType = (TransactionType)(ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadNotice);

                containerInfo.Package.Sender = (new Subject() { Id = "tax", Type = "оператор" });

                containerInfo.Package.Receiver = (new Subject() { Id = "tax.3101011870", Type = "абонент" });

                document = docFactory.Create((DocumentType)Report.DocumentType.DownloadNotice);
                document.IdDoc = @"773ac428e97c41e8a55e95a5ffc2db7e";
                document.ContentType = @"xml";
                document.IsDocCompress = false;
                document.IsDocEncrypted = false;
                document.OriginalFileName = @"извещениеОЗагрузке.xml";
                containerInfo.Documents.Add(document);

                ContainersInfo.Add((TransactionType)Report.TransactionType.DownloadNotice, containerInfo);


                // DownloadNoticeNotice goes back from the subscriber id to the operator id, like
                // the first container.
                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax.3101011870_tax_5f74483583a604b52806d37a6311a52e_1_4.zip";
                containerInfo.Package = pacggeFactory.Create();
                containerInfo.Package.DocFlowId = "bb4b41a4b997143ec4a94777fb06413f";
                containerInfo.Package.DocFlowType = (DocFlowType)(ZalneTro.Departments.FSS.DocFlow.DocFlowType.Report);
                containerInfo.Package.TransactionType = (TransactionType)(ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadNoticeNotice);

                containerInfo.Package.Sender = (new Subject() { Id = "tax.3101011870", Type = "абонент" });

                containerInfo.Package.Receiver = (new Subject() { Id = "tax", Type = "оператор" });

                // The document type here is DownloadNotice, the same as in the previous container,
                // while the transaction type differs, so the two dictionary keys stay distinct.
                document = docFactory.Create((DocumentType)Report.DocumentType.DownloadNotice);
                document.IdDoc = @"f1c64c4911bc216b538895e6092baa8c";
                document.ContentType = @"unknown";
                document.IsDocCompress = false;
                document.IsDocEncrypted = false;
                containerInfo.Documents.Add(document);

                ContainersInfo.Add((TransactionType)Report.TransactionType.DownloadNoticeNotice, containerInfo);


                // This DownloadResultNotice container is added before the DownloadResult one, even
                // though its name ends in _6 and the other ends in _5. The dictionary is keyed by
                // transaction type, so insertion order does not decide which entry belongs to a
                // key.
                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax.3101011870_tax_eb094430c7a75809a033c36fc20a87b9_1_6.zip";
                containerInfo.Package = pacggeFactory.Create();
                containerInfo.Package.DocFlowId = "bb4b41a4b997143ec4a94777fb06413f";
                containerInfo.Package.DocFlowType = (DocFlowType)(ZalneTro.Departments.FSS.DocFlow.DocFlowType.Report);
                containerInfo.Package.TransactionType = (TransactionType)(ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadResultNotice);

                containerInfo.Package.Sender = (new Subject() { Id = "tax.3101011870", Type = "абонент" });

                containerInfo.Package.Receiver = (new Subject() { Id = "tax", Type = "оператор" });

                // Both result containers expect one AcceptanceForProcessingNotification document
                // with content type unknown and no original file name.
                document = docFactory.Create((DocumentType)Report.DocumentType.AcceptanceForProcessingNotification);
                document.IdDoc = @"956043a3a4bd895150ad0a7da1e5e424";
                document.ContentType = @"unknown";
                document.IsDocCompress = false;
                document.IsDocEncrypted = false;
                containerInfo.Documents.Add(document);

                ContainersInfo.Add((TransactionType)Report.TransactionType.DownloadResultNotice, containerInfo);


                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax_tax.3101011870_0e219d741256489bab574f260576c00f_1_5.zip";
                containerInfo.Package = pacggeFactory.Create();
                containerInfo.Package.DocFlowId = "bb4b41a4b997143ec4a94777fb06413f";
                containerInfo.Package.DocFlowType = (DocFlowType)(ZalneTro.Departments.FSS.DocFlow.DocFlowType.Report);
                containerInfo.Package.TransactionType = (TransactionType)(ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadResult);

                containerInfo.Package.Sender = (new Subject() { Id = "tax", Type = "оператор" });

                containerInfo.Package.Receiver = (new Subject() { Id = "tax.3101011870", Type = "абонент" });

                document = docFactory.Create((DocumentType)Report.DocumentType.AcceptanceForProcessingNotification);
                document.IdDoc = @"d7bb8c5959394efcb5699a4f2fbe6fb6";
                document.ContentType = @"unknown";
                document.IsDocCompress = false;
                document.IsDocEncrypted = false;
                containerInfo.Documents.Add(document);

                ContainersInfo.Add((TransactionType)Report.TransactionType.DownloadResult, containerInfo);
            });
        }

        /// <summary>
        /// The suffix 01_0N of each test name follows the final segment of its zip name. For
        /// example, DownloadResult is test 01_05 and its zip ends in _1_5.
        /// </summary>
        [Test]
        public async Task FssTestReport_01_01()
        {
            await ContainerTest(Report.TransactionType.Report);
        }

        [Test]
        public async Task FssTestOperatorConfirmation_01_02()
        {
            await ContainerTest(Report.TransactionType.OperatorConfirmation);
        }

        [Test]
        public async Task FssTestDownloadNotice_01_03()
        {
            await ContainerTest(Report.TransactionType.DownloadNotice);
        }

        [Test]
        public async Task FssTestDownloadNoticeNotice_01_04()
        {
            await ContainerTest(Report.TransactionType.DownloadNoticeNotice);
        }

        [Test]
        public async Task FssTestDownloadResult_01_05()
        {
            await ContainerTest(Report.TransactionType.DownloadResult);
        }

        [Test]
        public async Task FssTestDownloadResultNotice_01_06()
        {
            // DownloadResultNotice is test 01_06, matching its zip ending _1_6, although InitTest
            // adds it fifth.
            await ContainerTest(Report.TransactionType.DownloadResultNotice);
        }
    }
}
