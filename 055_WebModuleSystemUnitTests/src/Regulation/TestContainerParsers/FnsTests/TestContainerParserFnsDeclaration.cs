/*
 * Sets up an NUnit fixture for one FNS declaration document flow, built on the shared
 * TestContainerParserCommon base. Before each test, InitTest sets the test-data folder and builds
 * seven ContainerInfo entries, one per transaction type, all with the same DocFlowId. Each entry
 * names a zip container and gives its package: flow type, sender, receiver, optional special
 * operator, and the ordered list of documents. Each test method then passes one TransactionType to
 * the inherited ContainerTest, so every key a test uses must have been added to ContainersInfo in
 * InitTest.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Departments.FNS.DocFlow;
using ZalneTro.Departments.FNS.DocFlow.Declaration;
using ZalneTro.PackageDescription;
using WebModuleSystem.UnitTests.ContainerInfos;

using NUnit.Framework;

namespace WebModuleSystem.UnitTests.Regulation.TestContainerParsers.FnsTests
{
    /// <summary>
    /// The fixture holds no state of its own; NameOfFolder, ContainersInfo and AppProvider all come
    /// from TestContainerParserCommon.
    /// </summary>
    class TestContainerParserFnsDeclaration : TestContainerParserCommon
    {

        /// <summary>
        /// NUnit runs this override before every test, so the containers below are rebuilt for each
        /// of the seven tests.
        /// </summary>
        [SetUp]
        public override async Task InitTest()
        {

            // The backslashes are escaped in an ordinary string literal, so the runtime value uses
            // Windows-style separators.
            NameOfFolder = "Docs\\FnsDocs\\cir1";

            // All container descriptions are built inside this async callback; the callback's
            // parameter is not used, and factories are resolved from AppProvider instead.
            await ScopedServiceProvider(async (q) =>
            {

                // Both factories come from AppProvider via GetService; every package and document
                // below is created through them rather than constructed directly.
                IPackageFactory packageFactory = AppProvider.GetService<IPackageFactory>();
                IDocumentFactory documentFactory = AppProvider.GetService<IDocumentFactory>();

                // A new map is assigned on every setup, so each Add below starts from an empty
                // collection instead of keys left by the previous test.
                ContainersInfo = new();

                // This one variable is reassigned to a fresh ContainerInfo before each block, so
                // filling the next container never changes one that was already added.
                ContainerInfo containerInfo;

                // Each container name starts with FNS, then the sender and receiver ids of its
                // package, here 1AL-LES then 7707. Its last two number groups match the test
                // method's suffix, here 01_01.
                containerInfo = new ContainerInfo { Name = "FNS_1AL-LES_7707_bca463ae8d3d4632b05cc976799f584b_01_01_01.zip" };
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "98780d00192c42db82426db0fad0018a";
                containerInfo.Package.DocFlowType = DocFlowType.Declaration;
                containerInfo.Package.TransactionType = TransactionType.DeclarationNP;
                containerInfo.Package.Sender = new Subject { Id = "1AL-LES",  Type = "абонент" };
                containerInfo.Package.Sender = new Subject { Id = "1AL-LES", Type = "абонент" };
                containerInfo.Package.Receiver = new Subject { Id = "7707", Type = "налоговыйОрган" };
                // The main declaration document. Its IdDoc and OriginalFileName are reused by
                // doc41 in the acceptance-result container.
                var doc11 = documentFactory.Create(DocumentType.Declaration);
                doc11.IdDoc = "107e9ef36ef24d06a6075361c9c492b9";
                doc11.ContentType = "xml";
                doc11.IsDocCompress = false;
                doc11.IsDocEncrypted = false;
                doc11.OriginalFileName = "NO_NDS_7707_7707_5003099460500301001_20160707_24cbce1a-3a36-480c-8ach-ee5238v10700.xml";
                // Documents are appended in declaration, description, then application order, and
                // the same pattern holds in every block.
                containerInfo.Documents.Add(doc11);

                // Only this document has type Description; its file name, TR_DEKL.xml, has no
                // identifiers in it, unlike the others.
                var doc12 = documentFactory.Create(DocumentType.Description);
                doc12.IdDoc = "47b119ab67654fc7aa1db12c3187e029";
                doc12.ContentType = "xml";
                doc12.IsDocCompress = false;
                doc12.IsDocEncrypted = false;
                doc12.OriginalFileName = "TR_DEKL.xml";
                containerInfo.Documents.Add(doc12);

                // This is the first of six Application documents. They differ only in IdDoc and in
                // the section number after NO_NDS in the file name (12, 10, 11, 8, 81, 9), and all
                // share the same tail.
                var doc13 = documentFactory.Create(DocumentType.Application);
                doc13.IdDoc = "c50be3d1f2d4498692fac6ccdde44eba";
                doc13.ContentType = "xml";
                doc13.IsDocCompress = false;
                doc13.IsDocEncrypted = false;
                doc13.OriginalFileName = "NO_NDS.12_7707_7707_5003099460500301001_20160707_24cbce1a-3a36-480c-8ach-ee5238v50700.xml";
                containerInfo.Documents.Add(doc13);

                var doc14 = documentFactory.Create(DocumentType.Application);
                doc14.IdDoc = "12245e9b3a974f1da772ae29f43b6193";
                doc14.ContentType = "xml";
                doc14.IsDocCompress = false;
                doc14.IsDocEncrypted = false;
                doc14.OriginalFileName = "NO_NDS.10_7707_7707_5003099460500301001_20160707_24cbce1a-3a36-480c-8ach-ee5238v50700.xml";
                containerInfo.Documents.Add(doc14);

                var doc15 = documentFactory.Create(DocumentType.Application);
                doc15.IdDoc = "0ee2e454be0b4e46807bfeb95dfd1eee";
                doc15.ContentType = "xml";
                doc15.IsDocCompress = false;
                doc15.IsDocEncrypted = false;
                doc15.OriginalFileName = "NO_NDS.11_7707_7707_5003099460500301001_20160707_24cbce1a-3a36-480c-8ach-ee5238v50700.xml";
                containerInfo.Documents.Add(doc15);

                var doc16 = documentFactory.Create(DocumentType.Application);
                doc16.IdDoc = "3d25ba14c7ee4f4b91b2fe189b787509";
                doc16.ContentType = "xml";
                doc16.IsDocCompress = false;
                doc16.IsDocEncrypted = false;
                doc16.OriginalFileName = "NO_NDS.8_7707_7707_5003099460500301001_20160707_24cbce1a-3a36-480c-8ach-ee5238v50700.xml";
                containerInfo.Documents.Add(doc16);

                var doc17 = documentFactory.Create(DocumentType.Application);
                doc17.IdDoc = "aad46bb6b671492cb2a80355195b9632";
                doc17.ContentType = "xml";
                doc17.IsDocCompress = false;
                doc17.IsDocEncrypted = false;
                doc17.OriginalFileName = "NO_NDS.81_7707_7707_5003099460500301001_20160707_24cbce1a-3a36-480c-8ach-ee5238v50700.xml";
                containerInfo.Documents.Add(doc17);

                var doc18 = documentFactory.Create(DocumentType.Application);
                doc18.IdDoc = "8fb0318600d9441395dc630bb021e74f";
                doc18.ContentType = "xml";
                doc18.IsDocCompress = false;
                doc18.IsDocEncrypted = false;
                doc18.OriginalFileName = "NO_NDS.9_7707_7707_5003099460500301001_20160707_24cbce1a-3a36-480c-8ach-ee5238v50700.xml";
                containerInfo.Documents.Add(doc18);

                var doc19 = documentFactory.Create(DocumentType.Application);
                doc19.IdDoc = "f357436119fb4cc2bf552ae5af4b5790";
                doc19.ContentType = "xml";
                doc19.IsDocCompress = false;
                doc19.IsDocEncrypted = false;
                doc19.OriginalFileName = "NO_NDS.91_7707_7707_5003099460500301001_20160707_24cbce1a-3a36-480c-8ach-ee5238v50700.xml";
                containerInfo.Documents.Add(doc19);




                // The container is keyed by its transaction type. Later blocks use a different key
                // each, so every test looks up exactly one container.
                ContainersInfo.Add(TransactionType.DeclarationNP, containerInfo);





                // This is the reply direction. Sender 9965 is a tax authority, the receiver is the
                // subscriber 1AL-LES, and 1AL is set as special operator, so the container name
                // lists 9965 before 1AL-LES.
                containerInfo = new ContainerInfo { Name = "FNS_9965_1AL-LES_e27a2813f0fddd495ea05255249caf12_01_02_09.zip" };
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "98780d00192c42db82426db0fad0018a";
                containerInfo.Package.DocFlowType = DocFlowType.Declaration;
                containerInfo.Package.TransactionType = TransactionType.NoticeDeclarationNO;
                containerInfo.Package.Sender = new Subject { Id = "9965", Type = "налоговыйОрган" };
                containerInfo.Package.SpecialOperator = new Subject { Id = "1AL", Type = "спецоператор" };
                containerInfo.Package.Receiver = new Subject { Id = "1AL-LES", Type = "абонент" };

                // The container holds a single ReceiptNotice document.
                var doc21 = documentFactory.Create(DocumentType.ReceiptNotice);
                doc21.IdDoc = "50a5647856754338a535f8bce10cf654";
                doc21.ContentType = "xml";
                doc21.IsDocCompress = false;
                doc21.IsDocEncrypted = false;
                doc21.OriginalFileName = "IZ_NONDS_5003099460500301001_5003099460500301001_9965_20200211_7b0298f11dc243ab81ba862db84a6637.xml";
                containerInfo.Documents.Add(doc21);

                ContainersInfo.Add(TransactionType.NoticeDeclarationNO, containerInfo);


                // This container comes from tax authority 7707 to the subscriber and carries two
                // documents: the returned declaration and an acceptance quittance.
                containerInfo = new ContainerInfo { Name = "FNS_7707_1AL-LES_61558b38214b44dcaf9c7a2af720a79d_01_04_06.zip" };
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "98780d00192c42db82426db0fad0018a";
                containerInfo.Package.DocFlowType = DocFlowType.Declaration;
                containerInfo.Package.TransactionType = TransactionType.AcceptanceResultDeclarationNO;
                containerInfo.Package.Sender = new Subject { Id = "7707", Type = "налоговыйОрган" };
                containerInfo.Package.SpecialOperator = new Subject { Id = "1AL", Type = "спецоператор" };
                containerInfo.Package.Receiver = new Subject { Id = "1AL-LES", Type = "абонент" };
                // It uses the same IdDoc and file name as doc11 in the first container, but its
                // ContentType is "unknown" rather than "xml".
                var doc41 = documentFactory.Create(DocumentType.Declaration);
                doc41.IdDoc = "107e9ef36ef24d06a6075361c9c492b9";
                doc41.ContentType = "unknown";
                doc41.IsDocCompress = false;
                doc41.IsDocEncrypted = false;
                doc41.OriginalFileName = "NO_NDS_7707_7707_5003099460500301001_20160707_24cbce1a-3a36-480c-8ach-ee5238v10700.xml";
                containerInfo.Documents.Add(doc41);
                var doc42 = documentFactory.Create(DocumentType.AcceptanceQuittance);
                doc42.IdDoc = "c03e7627c9614c67b5776d79f4b13003";
                doc42.ContentType = "xml";
                doc42.IsDocCompress = false;
                doc42.IsDocEncrypted = false;
                doc42.OriginalFileName = "KV_NONDS_5003099460500301001_5003099460500301001_7707_20200211_6855916816ce45688f6178c4f9f76fe7.xml";
                containerInfo.Documents.Add(doc42);

                ContainersInfo.Add(TransactionType.AcceptanceResultDeclarationNO, containerInfo);




                // This processing-result container comes from 7707 and holds only an EntryNotice
                // document.
                containerInfo = new ContainerInfo { Name = "FNS_7707_1AL-LES_b562797d5d964952a5eb8f7f0ed2d0ed_01_07_08.zip" };
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "98780d00192c42db82426db0fad0018a";
                containerInfo.Package.DocFlowType = DocFlowType.Declaration;
                containerInfo.Package.TransactionType = TransactionType.ProcessingResultDeclarationNO;
                containerInfo.Package.Sender = new Subject { Id = "7707", Type = "налоговыйОрган" };
                containerInfo.Package.SpecialOperator = new Subject { Id = "1AL", Type = "спецоператор" };
                containerInfo.Package.Receiver = new Subject { Id = "1AL-LES", Type = "абонент" };
                var doc43 = documentFactory.Create(DocumentType.EntryNotice);
                doc43.IdDoc = "2a710454c67240cfa6aa9a4fcdb0fc76";
                doc43.ContentType = "xml";
                doc43.IsDocCompress = false;
                doc43.IsDocEncrypted = false;
                doc43.OriginalFileName = "IV_NONDS_5003099460500301001_5003099460500301001_7707_20200211_55ec54bb2e7a4d8e971f7269f47a5ac3.xml";
                containerInfo.Documents.Add(doc43);

                ContainersInfo.Add(TransactionType.ProcessingResultDeclarationNO, containerInfo);


                // This container goes from the subscriber to 7707 again. Like the first one, it
                // sets no SpecialOperator; only the three containers sent by tax authorities and
                // the ConfirmationDeclarationNO container set one.
                containerInfo = new ContainerInfo { Name = "FNS_1AL-LES_7707_9d1b3bfec6a949a4bd2f490227541aaf_01_09_09.zip" };
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "98780d00192c42db82426db0fad0018a";
                containerInfo.Package.DocFlowType = DocFlowType.Declaration;
                containerInfo.Package.TransactionType = TransactionType.NoticeProcessingResultNP;
                containerInfo.Package.Sender = new Subject { Id = "1AL-LES", Type = "абонент" };
                containerInfo.Package.Receiver = new Subject { Id = "7707", Type = "налоговыйОрган" };
                var doc44 = documentFactory.Create(DocumentType.ReceiptNotice);
                doc44.IdDoc = "fcbec7b20c1a4465b97077355bc51b26";
                doc44.ContentType = "xml";
                doc44.IsDocCompress = false;
                doc44.IsDocEncrypted = false;
                doc44.OriginalFileName = "IZ_IVNONDS_7707_7707_5003099460500301001_20200211_3B425C65-682A-4B5C-8ABC-0E38FF69F3D7.xml";
                containerInfo.Documents.Add(doc44);

                ContainersInfo.Add(TransactionType.NoticeProcessingResultNP, containerInfo);


                // Here 1AL is both sender and special operator, with 1AL-LES as receiver, and the
                // zip name begins with FNS_1AL_1AL-LES.
                containerInfo = new ContainerInfo { Name = "FNS_1AL_1AL-LES_ec1b16ef23904893bdc1906a92e9489b_01_10_04.zip" };
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "98780d00192c42db82426db0fad0018a";
                containerInfo.Package.DocFlowType = DocFlowType.Declaration;
                containerInfo.Package.TransactionType = TransactionType.ConfirmationDeclarationNO;
                containerInfo.Package.Sender = new Subject { Id = "1AL", Type = "спецоператор" };
                containerInfo.Package.SpecialOperator = new Subject { Id = "1AL", Type = "спецоператор" };
                containerInfo.Package.Receiver = new Subject { Id = "1AL-LES", Type = "абонент" };
                // The only DispatchDateConfirmation document in the fixture. Its file name carries
                // a different identifier group than the tax-authority documents.
                var doc45 = documentFactory.Create(DocumentType.DispatchDateConfirmation);
                doc45.IdDoc = "d4e445e128f74e189c94931a49fb9c54";
                doc45.ContentType = "xml";
                doc45.IsDocCompress = false;
                doc45.IsDocEncrypted = false;
                doc45.OriginalFileName = "PD_NONDS_50030994605003AZ001_50030994605003AZ001_1AL_20200211_ca0b2fa3758e47e59310af92b6168795.xml";
                containerInfo.Documents.Add(doc45);

                ContainersInfo.Add(TransactionType.ConfirmationDeclarationNO, containerInfo);


                // The last container goes from the subscriber back to special operator 1AL, so its
                // receiver is 1AL and it has no SpecialOperator.
                containerInfo = new ContainerInfo { Name = "FNS_1AL-LES_1AL_b8cfe03584ee458eb47f88cf6a770e9e_01_11_09.zip" };
                containerInfo.Package = packageFactory.Create();
                containerInfo.Package.DocFlowId = "98780d00192c42db82426db0fad0018a";
                containerInfo.Package.DocFlowType = DocFlowType.Declaration;
                containerInfo.Package.TransactionType = TransactionType.NoticeConfirmationNP;
                containerInfo.Package.Sender = new Subject { Id = "1AL-LES", Type = "абонент" };
                containerInfo.Package.Receiver = new Subject { Id = "1AL", Type = "спецоператор" };
                var doc46 = documentFactory.Create(DocumentType.ReceiptNotice);
                doc46.IdDoc = "8d9ca867db8b4bf4a36e2405bec953e8";
                doc46.ContentType = "xml";
                doc46.IsDocCompress = false;
                doc46.IsDocEncrypted = false;
                doc46.OriginalFileName = "IZ_PDNONDS_1AL_1AL_50030994605003AZ001_20200211_F381118A-52A6-4985-84A7-26F5F9E7888A.xml";
                containerInfo.Documents.Add(doc46);
                // After this Add, the map holds seven entries, one for each key used by the tests
                // below.
                ContainersInfo.Add(TransactionType.NoticeConfirmationNP, containerInfo);






            });

        }

        /// <summary>
        /// Each test is async Task and awaits ContainerTest, so any exception or assertion failure
        /// reaches NUnit. The suffix 01_01 matches the container name ending _01_01.
        /// </summary>
        [Test]
        public async Task FnsTestDeclarationNP_01_01()
        {
            await ContainerTest(TransactionType.DeclarationNP);

        }

        /// <summary>
        /// Uses the container from tax authority 9965, whose name ends _02_09.
        /// </summary>
        [Test]
        public async Task FnsTestNoticeDeclarationNO_02_09()
        {
            await ContainerTest(TransactionType.NoticeDeclarationNO);

        }

        /// <summary>
        /// The method name says NoticeAcceptanceResultNP, but the key passed is
        /// AcceptanceResultDeclarationNO: the two-document container whose name ends _04_06.
        /// </summary>
        [Test]
        public async Task FnsTestNoticeAcceptanceResultNP_04_06()
        {
            await ContainerTest(TransactionType.AcceptanceResultDeclarationNO);

        }

        /// <summary>
        /// Uses the EntryNotice container, whose name ends _07_08.
        /// </summary>
        [Test]
        public async Task FnsTestProcessingResultDeclarationNO_07_08()
        {
            await ContainerTest(TransactionType.ProcessingResultDeclarationNO);

        }

        /// <summary>
        /// Uses the subscriber's notice to 7707, whose name ends _09_09.
        /// </summary>
        [Test]
        public async Task FnsTestNoticeProcessingResultNP_09_09()
        {
            await ContainerTest(TransactionType.NoticeProcessingResultNP);

        }

        /// <summary>
        /// Uses the DispatchDateConfirmation container sent by 1AL, whose name ends _10_04.
        /// </summary>
        [Test]
        public async Task FnsTestConfirmationDeclarationNO_10_04()
        {
            await ContainerTest(TransactionType.ConfirmationDeclarationNO);

        }

        /// <summary>
        /// Uses the subscriber's notice to the special operator, whose name ends _11_09.
        /// </summary>
        [Test]
        public async Task FnsTestNoticeConfirmationNP_11_09()
        {
            await ContainerTest(TransactionType.NoticeConfirmationNP);

        }






    }
}
