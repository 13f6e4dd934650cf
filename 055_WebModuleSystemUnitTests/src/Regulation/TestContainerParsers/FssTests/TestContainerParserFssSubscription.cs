/*
 * Before each test, builds the expected description of the three containers in one subscription
 * document flow stored under Docs\FssDocs\cir6, then checks each container by its transaction
 * type. InitTest gets the package and document factories from AppProvider. For each transaction it
 * fills a new ContainerInfo with its zip name, the shared flow id, the flow and transaction types,
 * the subjects and the expected documents, and adds it to ContainersInfo under that transaction
 * type. The three test methods each pass one of those keys to the inherited ContainerTest.
 */
using NUnit.Framework;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.PackageDescription;
using WebModuleSystem.UnitTests.ContainerInfos;
using Subscription = ZalneTro.Departments.FSS.DocFlow.Subscription;

namespace WebModuleSystem.UnitTests.Regulation.TestContainerParsers.FssTests
{
    /// <summary>
    /// Only InitTest is overridden; the folder, dictionary and ContainerTest come from
    /// TestContainerParserCommon.
    /// </summary>
    class TestContainerParserFssSubscription : TestContainerParserCommon
    {
        /// <summary>
        /// NUnit runs this before every test, so each test starts with a newly built
        /// ContainersInfo.
        /// </summary>
        [SetUp]
        public override async Task InitTest()
        {
            NameOfFolder = @"Docs\FssDocs\cir6";
            await ScopedServiceProvider(async q =>
            {
                // Both factories come from AppProvider; an unregistered service gives null and the
                // first Create call on it throws.
                var pacggeFactory = AppProvider.GetService<IPackageFactory>();
                var docFactory = AppProvider.GetService<IDocumentFactory>();

                // Add throws ArgumentException on a repeated key; the three containers below use
                // three different transaction types.
                ContainersInfo = new System.Collections.Generic.Dictionary<TransactionType, ContainerInfo>();

                var containerInfo = new ContainerInfo();
                // After the prefix, the name gives the sender id and then the receiver id, as set
                // on the package below.
                containerInfo.Name = "FSS_tax.3101011870_tax_628d35360a264de180e71bc89ff59a54_6_1.zip";
                containerInfo.Package = pacggeFactory.Create();
                // The three containers share this DocFlowId, which places them in one flow.
                containerInfo.Package.DocFlowId = "02fb4a08559c5d313488b07388028857";
                containerInfo.Package.DocFlowType = (DocFlowType)(ZalneTro.Departments.FSS.DocFlow.DocFlowType.Subscription);
                containerInfo.Package.TransactionType = (TransactionType)(ZalneTro.Departments.FSS.DocFlow.Subscription.TransactionType.RequestFSS);

                containerInfo.Package.Sender = (new Subject() { Id = "tax.3101011870", Type = "абонент" });
                containerInfo.Package.SystemSender = (new Subject() { Id = "tax", Type = "оператор" });

                containerInfo.Package.Receiver = (new Subject() { Id = "tax", Type = "оператор" });

                // For the RequestFSS transaction, the main document is created with type
                // ResponseRequestCheck and SOAP_XML content.
                var document = docFactory.Create((DocumentType)Subscription.DocumentType.ResponseRequestCheck);
                document.IdDoc = @"d22aa29a34624429801e76f28a8a8237";
                document.ContentType = @"SOAP_XML";
                document.IsDocCompress = false;
                document.IsDocEncrypted = false;
                document.OriginalFileName = @"approveSocialAssist_3101011870_11_12_2021_11.xml";
                containerInfo.Documents.Add(document);

                // This description document sets an OriginalFileName, unlike the one in the report
                // flow.
                document = docFactory.Create((DocumentType)Subscription.DocumentType.Description);
                document.IdDoc = @"6c1f9c363fee4b67871226bd6fc1a32c";
                document.ContentType = @"xml";
                document.IsDocCompress = false;
                document.IsDocEncrypted = false;
                document.OriginalFileName = @"описание.xml";
                containerInfo.Documents.Add(document);

                ContainersInfo.Add((TransactionType)Subscription.TransactionType.RequestFSS, containerInfo);


                // The replies reverse the direction: the operator id sends to the subscriber id,
                // and the name segments swap to match.
                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax_tax.3101011870_4660e51cae684de2bda44abb900a84be_6_2.zip";
                containerInfo.Package = pacggeFactory.Create();
                containerInfo.Package.DocFlowId = "02fb4a08559c5d313488b07388028857";
                containerInfo.Package.DocFlowType = (DocFlowType)(ZalneTro.Departments.FSS.DocFlow.DocFlowType.Subscription);
                containerInfo.Package.TransactionType = (TransactionType)(ZalneTro.Departments.FSS.DocFlow.Subscription.TransactionType.OperatorConfirmation);

                containerInfo.Package.Sender = (new Subject() { Id = "tax", Type = "оператор" });
                // Only this container sets SpecialOperator, using the same id as Sender; it sets
                // no SystemSender.
                containerInfo.Package.SpecialOperator = (new Subject() { Id = "tax", Type = "оператор" });


                containerInfo.Package.Receiver = (new Subject() { Id = "tax.3101011870", Type = "абонент" });

                document = docFactory.Create((DocumentType)Subscription.DocumentType.OperatorConfirmation);
                document.IdDoc = @"f049d1164f8b40febf19c85db9ec44c6";
                document.ContentType = @"xml";
                document.IsDocCompress = false;
                document.IsDocEncrypted = false;
                document.OriginalFileName = @"ПодтверждениеОператора.xml";
                containerInfo.Documents.Add(document);

                ContainersInfo.Add((TransactionType)Subscription.TransactionType.OperatorConfirmation, containerInfo);

                containerInfo = new ContainerInfo();
                containerInfo.Name = "FSS_tax_tax.3101011870_af29947188c84604aec31d8986befdf0_6_3.zip";
                containerInfo.Package = pacggeFactory.Create();
                containerInfo.Package.DocFlowId = "02fb4a08559c5d313488b07388028857";
                containerInfo.Package.DocFlowType = (DocFlowType)(ZalneTro.Departments.FSS.DocFlow.DocFlowType.Subscription);
                containerInfo.Package.TransactionType = (TransactionType)(ZalneTro.Departments.FSS.DocFlow.Subscription.TransactionType.DeliveryQuittance);

                containerInfo.Package.Sender = (new Subject() { Id = "tax", Type = "Оператор" });
                // DeliveryQuittance sets both Sender and SystemSender to the operator id.
                containerInfo.Package.SystemSender = (new Subject() { Id = "tax", Type = "Оператор" });


                containerInfo.Package.Receiver = (new Subject() { Id = "tax.3101011870", Type = "абонент" });

                // The document type is DeliveryReceipt while the transaction type is
                // DeliveryQuittance, and the dictionary entry is keyed by the transaction type.
                document = docFactory.Create((DocumentType)Subscription.DocumentType.DeliveryReceipt);
                document.IdDoc = @"1bc552b18fea464895eafbc992097191";
                document.ContentType = @"SOAP_XML";
                document.IsDocCompress = false;
                document.IsDocEncrypted = false;
                document.OriginalFileName = @"КвитанцияОДоставке.xml";
                containerInfo.Documents.Add(document);

                ContainersInfo.Add((TransactionType)Subscription.TransactionType.DeliveryQuittance, containerInfo);
            });
        }

        /// <summary>
        /// The suffix 06_0N of each test name matches the final segments _6_N of its zip name. For
        /// example, RequestFSS is 06_01 and its zip ends in _6_1.
        /// </summary>
        [Test]
        public async Task FssTestRequestFSS_06_01()
        {
            await ContainerTest(Subscription.TransactionType.RequestFSS);
        }

        [Test]
        public async Task FssTestOperatorConfirmation_06_02()
        {
            await ContainerTest(Subscription.TransactionType.OperatorConfirmation);
        }

        [Test]
        public async Task FssTestDeliveryQuittance_06_03()
        {
            await ContainerTest(Subscription.TransactionType.DeliveryQuittance);
        }
    }
}
