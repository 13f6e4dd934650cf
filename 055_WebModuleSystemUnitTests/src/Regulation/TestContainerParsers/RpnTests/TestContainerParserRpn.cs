/*
 * Describes, for one RPN report document flow, the container that each step of the exchange is
 * expected to yield, and runs the shared container test on each step. InitTest fills
 * ContainersInfo with seven ContainerInfo entries, one per transaction type, each holding a zip
 * name, a package header and its documents. Every test then passes one of those transaction types
 * to ContainerTest. All seven packages share one DocFlowId, and the step numbers 4_1 to 4_7 in the
 * zip names match the suffixes of the test names. InitContainerFactoryTest separately checks that
 * the DI container can build a container for the department of a transaction type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using ZalneTro.Abstractions;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Departments.RPN.DocFlow;
using ZalneTro.Departments.RPN.DocFlow.Report;
using ZalneTro.PackageDescription;
using WebModuleSystem.UnitTests.ContainerInfos;

using TransactionType = ZalneTro.Departments.RPN.DocFlow.Report.TransactionType;

namespace WebModuleSystem.UnitTests.Regulation.TestContainerParsers.RpnTests
{
    /// <summary>
    /// NameOfFolder, ContainersInfo, AppProvider, ScopedServiceProvider and ContainerTest are not
    /// declared here and come through TestContainerParserCommon; this class only defines the
    /// expected data and the cases.
    /// </summary>
    public class TestContainerParserRpn: TestContainerParserCommon
    {
        /// <summary>
        /// NUnit runs this before each test, so ContainersInfo is rebuilt as a new dictionary every
        /// time and no entries carry over between tests.
        /// </summary>
        [SetUp]
        public override async Task InitTest()
        {
            // Verbatim string, so the backslash is kept literally as a path separator rather than
            // read as an escape.
            NameOfFolder = @"Docs\RpnDocs";

            // The factories are taken from AppProvider, not from the scoped provider q; the lambda
            // is awaited so the dictionary is complete before any test body runs.
            await ScopedServiceProvider(async (IServiceProvider q) => {
                var packageFactory = AppProvider.GetService<IPackageFactory>();
                var documentFactory = AppProvider.GetService<IDocumentFactory>();
                // Keyed by the abstract TransactionType under its full name, while the keys added
                // below use the RPN alias; Add throws on a duplicate key, so each transaction type
                // can be stored only once.
                ContainersInfo = new Dictionary<ZalneTro.Abstractions.Abstract.TransactionType, ContainerInfo>();
                // Step 4_1: tax.7713637902771301001 sends to rpn, and the package holds the report
                // document plus a Description document.
                var container = new ContainerInfo()
                {
                    Name = "RPN_tax.7713637902771301001_rpn_a94e6b177d314576ae4d21dfbd10965a_4_1.zip"
                };

                container.Package = packageFactory.Create();
                // The same DocFlowId is set on all seven packages, which ties every step to one
                // flow; a change to it has to be repeated in each block.
                container.Package.DocFlowId = "0e88d43eb49c4c1bb1ec5d0dd22e734d";
                container.Package.DocFlowType = DocFlowType.Report;
                container.Package.TransactionType = TransactionType.ReportRPN;
                container.Package.Sender = new Subject { Id = "tax.7713637902771301001", Type = "абонент" };
                container.Package.Receiver = new Subject { Id = "rpn", Type = "РПН" };

                // The factory chooses the document object from the DocumentType, and the lines
                // below fill in the metadata the parsed container is compared against.
                var doc = documentFactory.Create(DocumentType.ReportRPN);

                doc.IdDoc = "08a3920988ed4333b3c418f10619a1b2";
                doc.ContentType = ".xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "2tp_air_4_4_example.xml";

                container.Documents.Add(doc);


                // doc is reused for the next document; the first one is already in
                // container.Documents, so overwriting the reference does not remove it.
                doc = documentFactory.Create(DocumentType.Description);

                doc.ContentType = "xml";
                doc.IdDoc = "a6ef521b08364561a8dd8e4f1cc887ca";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "TR_OTCHRPN.xml";

                container.Documents.Add(doc);

                ContainersInfo.Add(TransactionType.ReportRPN, container);

                // Step 4_2: sender and receiver swap, and tax now answers the subscriber ID;
                // container is reused only after the previous entry was stored in the dictionary.
                container = new ContainerInfo()
                {
                    Name = "RPN_tax_tax.7713637902771301001_9d7025b999ec440f97ecc89ce7b01e54_4_2.zip"
                };

                container.Package = packageFactory.Create();
                container.Package.DocFlowId = "0e88d43eb49c4c1bb1ec5d0dd22e734d";
                container.Package.DocFlowType = DocFlowType.Report;
                container.Package.TransactionType = TransactionType.OperatorConfirmation;
                container.Package.Sender = new Subject { Id = "tax", Type = "оператор" };
                container.Package.Receiver = new Subject { Id = "tax.7713637902771301001", Type = "абонент" };

                doc = documentFactory.Create(DocumentType.OperatorConfirmation);

                doc.IdDoc = "e07f194721534daeb90f1de69e672c44";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "ПодтверждениеОператора.xml";

                container.Documents.Add(doc);

                ContainersInfo.Add(TransactionType.OperatorConfirmation, container);

                // Step 4_3: the subscriber sends to tax rather than to rpn.
                container = new ContainerInfo()
                {
                    Name = "RPN_tax.7713637902771301001_tax_408f140ccb1449e096783b25c764645e_4_3.zip"
                };

                container.Package = packageFactory.Create();
                container.Package.DocFlowId = "0e88d43eb49c4c1bb1ec5d0dd22e734d";
                container.Package.DocFlowType = DocFlowType.Report;
                container.Package.TransactionType = TransactionType.NoticePDO;
                container.Package.Sender = new Subject { Id = "tax.7713637902771301001", Type = "абонент" };
                container.Package.Receiver = new Subject { Id = "tax", Type = "оператор" };

                doc = documentFactory.Create(DocumentType.ReceiptPDONotice);

                // No ContentType is set here, and none is set in steps 4_5 and 4_7 either, so
                // these documents keep whatever value the factory gave them.
                doc.IdDoc = "2151279715914f859b4f6896dec8a7aa";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                // Steps 4_3, 4_5 and 4_7 each reuse the OriginalFileName of the step before them,
                // but each has its own IdDoc.
                doc.OriginalFileName = "ПодтверждениеОператора.xml";

                container.Documents.Add(doc);

                ContainersInfo.Add(TransactionType.NoticePDO, container);

                container = new ContainerInfo()
                {
                    Name = "RPN_tax_7713637902771301001_6821b8b8bee0457bb4cdb5e398de6ac5_4_4.zip"
                };

                container.Package = packageFactory.Create();
                container.Package.DocFlowId = "0e88d43eb49c4c1bb1ec5d0dd22e734d";
                container.Package.DocFlowType = DocFlowType.Report;
                container.Package.TransactionType = TransactionType.ProcessingResult;
                container.Package.Sender = new Subject { Id = "tax", Type = "оператор" };
                container.Package.Receiver = new Subject { Id = "tax.7713637902771301001", Type = "абонент" };

                // The transaction type is ProcessingResult but the document is created as
                // UploadNotification; the two enums are not required to share a name.
                doc = documentFactory.Create(DocumentType.UploadNotification);

                doc.IdDoc = "408155234a804edbb236cd474683069b";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "УведомлениеОЗагрузке.xml";

                container.Documents.Add(doc);

                ContainersInfo.Add(TransactionType.ProcessingResult, container);

                // Step 4_5: the subscriber again sends to tax, mirroring the pattern of step 4_3.
                container = new ContainerInfo()
                {
                    Name = "RPN_tax.7713637902771301001_tax_e80a823d2df44d35b6efe702fdfbb50c_4_5.zip"
                };

                container.Package = packageFactory.Create();
                container.Package.DocFlowId = "0e88d43eb49c4c1bb1ec5d0dd22e734d";
                container.Package.DocFlowType = DocFlowType.Report;
                container.Package.TransactionType = TransactionType.ReceiptResultOfProcessingNotice;
                container.Package.Sender = new Subject { Id = "tax.7713637902771301001", Type = "абонент" };
                container.Package.Receiver = new Subject { Id = "tax", Type = "оператор" };

                doc = documentFactory.Create(DocumentType.ReceiptResultOfProcessingNotice);

                doc.IdDoc = "9814b20665b540029d6ed0ffa0303f53";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "УведомлениеОЗагрузке.xml";

                container.Documents.Add(doc);

                ContainersInfo.Add(TransactionType.ReceiptResultOfProcessingNotice, container);


                // Step 4_6: tax sends ResultOfAcceptance back to the subscriber.
                container = new ContainerInfo()
                {
                    Name = "RPN_tax_7713637902771301001_0528a789bbca444594225806478a7c81_4_6.zip"
                };

                container.Package = packageFactory.Create();
                container.Package.DocFlowId = "0e88d43eb49c4c1bb1ec5d0dd22e734d";
                container.Package.DocFlowType = DocFlowType.Report;
                container.Package.TransactionType = TransactionType.ResultOfAcceptance;
                container.Package.Sender = new Subject { Id = "tax", Type = "оператор" };
                container.Package.Receiver = new Subject { Id = "tax.7713637902771301001", Type = "абонент" };

                doc = documentFactory.Create(DocumentType.ResultOfAcceptance);

                doc.IdDoc = "1fb80752edca4cd08408331ca8587cf6";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "РезультатПриема.xml";

                container.Documents.Add(doc);

                ContainersInfo.Add(TransactionType.ResultOfAcceptance, container);


                // Step 4_7: the subscriber sends to tax, and this is the last entry; the
                // dictionary then holds seven distinct keys.
                container = new ContainerInfo()
                {
                    Name = "RPN_tax.7713637902771301001_tax_a9b605acb91e4ded95e5aec8d3603bc8_4_7.zip"
                };

                container.Package = packageFactory.Create();
                container.Package.DocFlowId = "0e88d43eb49c4c1bb1ec5d0dd22e734d";
                container.Package.DocFlowType = DocFlowType.Report;
                container.Package.TransactionType = TransactionType.ReceiptResultOfAcceptanceNotice;
                container.Package.Sender = new Subject { Id = "tax.7713637902771301001", Type = "абонент" };
                container.Package.Receiver = new Subject { Id = "tax", Type = "оператор" };

                doc = documentFactory.Create(DocumentType.ReceiptResultOfAcceptanceNotice);

                doc.IdDoc = "d324490582bf435e9decb97e717a8448";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "РезультатПриема.xml";

                container.Documents.Add(doc);

                ContainersInfo.Add(TransactionType.ReceiptResultOfAcceptanceNotice, container);


            });

              
        }

        /// <summary>
        /// Uses the scoped provider q, unlike InitTest, and checks only that a factory is
        /// registered and that it returns a non-null container.
        /// </summary>
        [Test]
        public void InitContainerFactoryTest()
        {
            ScopedServiceProvider(q =>
            {
                var containerFactory = q.GetService<IContainerFactory>();

                Assert.IsNotNull(containerFactory);

                // GetDepartmentType maps NoticePDO to its department type, which is what
                // IContainerFactory.Create takes in place of a transaction type.
                var container = containerFactory?.Create(TransactionTypeExtension.GetDepartmentType(TransactionType.NoticePDO));

                Assert.IsNotNull(container);
            });
        }

        /// <summary>
        /// Each test passes the transaction type under which InitTest stored its expected
        /// container, and its _4_n suffix matches the step number in that container's zip name.
        /// </summary>
        [Test]
        public async Task RpnTestReport_4_1()
        {
            await ContainerTest(TransactionType.ReportRPN);
        }

    [Test]
        public async Task RpnTestOperatorConfirmation_4_2()
        {
            await ContainerTest(TransactionType.OperatorConfirmation);
        }

        [Test]
        public async Task RpnTestNoticePDO_4_3()
        {
            await ContainerTest(TransactionType.NoticePDO);
        }

        [Test]
        public async Task RpnTestProcessingResult_4_4()
        {
            await ContainerTest(TransactionType.ProcessingResult);
        }

        [Test]
        public async Task RpnTestReceiptResultOfProcessingNotice_4_5()
        {
            await ContainerTest(TransactionType.ReceiptResultOfProcessingNotice);
        }

        [Test]
        public async Task RpnTestResultOfAcceptance_4_6()
        {
            await ContainerTest(TransactionType.ResultOfAcceptance);
        }

        [Test]
        public async Task RpnTestReceiptResultOfAcceptanceNotice_4_7()
        {
            await ContainerTest(TransactionType.ReceiptResultOfAcceptanceNotice);
        }
    }
}
