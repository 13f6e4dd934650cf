/*
 * Builds the expected results for four FNS container archives and checks each one through the
 * inherited ContainerTest helper, one NUnit test per archive. Before each test, InitTest sets the
 * folder that holds the samples and fills ContainersInfo with one ContainerInfo per transaction
 * type. Each ContainerInfo holds the archive file name, package header fields and the list of
 * documents it should contain. Each test passes a key that InitTest has registered, so both
 * methods must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using ZalneTro.Abstractions.Abstract;
using
    ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.PackageDescription;
using WebModuleSystem.UnitTests.ContainerInfos;
using FnsDocFlowType = ZalneTro.Departments.FNS.DocFlow.DocFlowType;
using DocumentTransactionType = ZalneTro.Departments.FNS.DocFlow.Document.TransactionType;
using DocumentDocumentType = ZalneTro.Departments.FNS.DocFlow.Document.DocumentType;
using ErrorTransactionType = ZalneTro.Departments.FNS.DocFlow.ErrorPackageHandling.TransactionType;
using ErrorDocumentType = ZalneTro.Departments.FNS.DocFlow.ErrorPackageHandling.DocumentType;

namespace WebModuleSystem.UnitTests.Regulation.TestContainerParsers.FnsTests
{
    class TestContainerParserFnsDocument : TestContainerParserCommon
    {
        /// <summary>
        /// NUnit runs this before every test, so ContainersInfo is rebuilt from scratch for each
        /// test and no test sees another's changes.
        /// </summary>
        [SetUp]
        public override async Task InitTest()
        {
            // Set before the scoped block, so the folder is already in place while the expected
            // containers are built and when a test runs.
            NameOfFolder = @"Docs\FnsDocs\cir10";

            await this.ScopedServiceProvider(async q =>
            {
                // Microsoft DI GetService returns null for an unregistered service, and the first
                // Create call on that factory would then throw.
                var packFactory = this.AppProvider.GetService<IPackageFactory>();
                var docFactory = this.AppProvider.GetService<IDocumentFactory>();

                // The key type is TransactionType, yet both the Document and ErrorPackageHandling
                // transaction values below go in as keys. Dictionary.Add throws on a repeated key,
                // so each transaction type can appear only once.
                this.ContainersInfo = new Dictionary<TransactionType, ContainerInfo>();

                #region DocumentNO

                var docNo = new ContainerInfo();

                // The last two number groups of the archive name (01_01) match the suffix of the
                // test method that checks this container. The same holds for the other three
                // containers.
                docNo.Name = "FNS_7707_1AL-LES_cbb9f27c132341efa3a46fe236fbffbd_10_01_01.zip";

                // The header fields below are set on the object returned by packFactory.Create, so
                // the factory must return a non-null package.
                docNo.Package = packFactory.Create();
                docNo.Package.DocFlowId = "59029953b2b54ee9964f852a5e34a712";
                docNo.Package.DocFlowType = FnsDocFlowType.Document;
                docNo.Package.TransactionType = DocumentTransactionType.DocumentNO;
                // SpecialOperator is set only here and in the error container. The two reply
                // containers below leave it unset.
                docNo.Package.Sender = new Subject() {Id = "7707", Type = "налоговыйОрган"};
                docNo.Package.SpecialOperator = new Subject() {Id = "1AL", Type = "спецоператор"};
                docNo.Package.Receiver = new Subject() {Id = "1AL-LES", Type = "абонент"};

                // The single doc variable is reassigned to each new Create result before its
                // fields are set and it is added, so the order of Documents follows the order of
                // these blocks.
                var doc = docFactory.Create(DocumentDocumentType.Document);
                doc.IdDoc = "201ebd1db515422a8f29421e4cfd645f";
                doc.ContentType = "xml";
                // Every expected document in this file is marked as neither compressed nor
                // encrypted.
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName =
                    "ON_DOCNPNO_5003099460500301001_5003099460500301001_5678_20210226_f702b844-456d-4036-ba8a-46a0698fa6b3.xml";
                docNo.Documents.Add(doc);


                doc = docFactory.Create(DocumentDocumentType.Description);
                doc.IdDoc = "0fbd399cb4024b89ac6e2bc61d049eab";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName =
                    "TR_INFSOOB.xml";
                docNo.Documents.Add(doc);

                // Both Application entries share one file base name and differ only in extension
                // and ContentType (xml here, pdf in the next block).
                doc = docFactory.Create(DocumentDocumentType.Application);
                doc.IdDoc = "7d7fe412b0ae4123957093b40551dbdf";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName =
                    "1165050_5678_5003099460500301001_09c556d0-724c-4cad-91a5-eb4388348ffa_20210226_09c556d0-724c-4cad-91a5-eb4388348ffa.xml";
                docNo.Documents.Add(doc);

                doc = docFactory.Create(DocumentDocumentType.Application);
                doc.IdDoc = "e365d57fd0f64eeab4d9d8677bc795e3";
                doc.ContentType = "pdf";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName =
                    "1165050_5678_5003099460500301001_09c556d0-724c-4cad-91a5-eb4388348ffa_20210226_09c556d0-724c-4cad-91a5-eb4388348ffa.pdf";
                docNo.Documents.Add(doc);

                doc = docFactory.Create(DocumentDocumentType.DispatchDateConfirmation);
                doc.IdDoc = "1acabf377b794abba20d614fef826afe";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName =
                    "PD_ONDOCNPNO_50030994605003AZ001_50030994605003AZ001_1AL_20210226_f46de5162a054194817d61bb799196cf.xml";
                docNo.Documents.Add(doc);

                // The five documents above form the expected DocumentNO container: the main
                // document, its description, two applications and the dispatch date confirmation.
                this.ContainersInfo.Add(DocumentTransactionType.DocumentNO, docNo);

                #endregion


                #region NoticeDocumentNP

                var noticeDocNp = new ContainerInfo();

                // Sender and receiver are the reverse of DocumentNO, because this reply goes from
                // the subscriber back to the tax body Id 7707.
                noticeDocNp.Name = "FNS_1AL-LES_7707_7bff0ee98d69451a9986395461d10dbc_10_04_07.zip";
                noticeDocNp.Package = packFactory.Create();
                // All four containers share this DocFlowId, so they are expected to belong to one
                // document flow.
                noticeDocNp.Package.DocFlowId = "59029953b2b54ee9964f852a5e34a712";
                noticeDocNp.Package.DocFlowType = FnsDocFlowType.Document;
                noticeDocNp.Package.TransactionType = DocumentTransactionType.NoticeDocumentNP;
                noticeDocNp.Package.Sender = new Subject() { Id = "1AL-LES", Type = "абонент" };
                noticeDocNp.Package.Receiver = new Subject() { Id = "7707", Type = "налоговыйОрган" };

                // This container holds one ReceiptNotice document and nothing else.
                doc = docFactory.Create(DocumentDocumentType.ReceiptNotice);
                doc.IdDoc = "4359502406304130a278645ec2428f17";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName =
                    "IZ_ONDOCNPNO_7707_7707_5003099460500301001_20210226_FB6E7877-9C04-447B-824A-4692361FF146.xml";
                noticeDocNp.Documents.Add(doc);

                this.ContainersInfo.Add(DocumentTransactionType.NoticeDocumentNP, noticeDocNp);

                #endregion

                #region AcceptanceResultDocumentNP

                var acceptanceResultDocumentNp = new ContainerInfo();

                acceptanceResultDocumentNp.Name =
                    "FNS_1AL-LES_7707_0e5c0bffa2574a009c966bdeeb4918f2_10_05_06.zip";
                acceptanceResultDocumentNp.Package = packFactory.Create();
                acceptanceResultDocumentNp.Package.DocFlowId = "59029953b2b54ee9964f852a5e34a712";
                acceptanceResultDocumentNp.Package.DocFlowType = FnsDocFlowType.Document;
                acceptanceResultDocumentNp.Package.TransactionType = DocumentTransactionType.AcceptanceResultDocumentNP;
                acceptanceResultDocumentNp.Package.Sender = new Subject() { Id = "1AL-LES", Type = "абонент" };
                acceptanceResultDocumentNp.Package.Receiver = new Subject() { Id = "7707", Type = "налоговыйОрган" };

                // This container holds one AcceptanceQuittance document and nothing else.
                doc = docFactory.Create(DocumentDocumentType.AcceptanceQuittance);
                doc.IdDoc = "8f5b7015775140f29521a3a7ed81b561";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName =
                    "KV_ONDOCNPNO_7707_5678_5003099460500301001_20210226_1B909732-7D08-4B87-A13F-F4220D06E032.xml";
                acceptanceResultDocumentNp.Documents.Add(doc);

                this.ContainersInfo.Add(DocumentTransactionType.AcceptanceResultDocumentNP, acceptanceResultDocumentNp);

                #endregion

                #region ErrorMessage

                var errorMessage = new ContainerInfo();

                errorMessage.Name = "FNS_9965_1AL-LES_0f9d769f33a10a00618189a3fbbf0c5d_07_01_01.zip";
                errorMessage.Package = packFactory.Create();
                errorMessage.Package.DocFlowId = "59029953b2b54ee9964f852a5e34a712";
                // Unlike the other three, this package uses the ErrorPackageHandling flow, and its
                // transaction and document types come from that flow's own types.
                errorMessage.Package.DocFlowType = FnsDocFlowType.ErrorPackageHandling;
                errorMessage.Package.TransactionType = ErrorTransactionType.ErrorMessage;
                // The sender Id here (9965) differs from the 7707 used by the other containers.
                errorMessage.Package.Sender = new Subject() { Id = "9965", Type = "налоговыйОрган" };
                errorMessage.Package.SpecialOperator = new Subject() { Id = "1AL", Type = "спецоператор" };
                errorMessage.Package.Receiver = new Subject() { Id = "1AL-LES", Type = "абонент" };

                // Error documents are created from the ErrorPackageHandling document types, not
                // from the Document flow types used above.
                doc = docFactory.Create(
                    ErrorDocumentType.ErrorMessage);
                doc.IdDoc = "5242f1c0199546fea6a342db95a0a321";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName =
                    "TR_SOSH.xml";
                errorMessage.Documents.Add(doc);

                doc = docFactory.Create(
                    ErrorDocumentType.ErrorMessageDescription);
                doc.IdDoc = "36f7e73d865d4bcc8212c7330313ae39";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName =
                    "packageDescription.xml";
                errorMessage.Documents.Add(doc);

                // Registered under the error transaction type, which must stay different from the
                // three Document flow keys for the Add to succeed.
                this.ContainersInfo.Add(ErrorTransactionType.ErrorMessage, errorMessage);

                #endregion
            });
        }

        /// <summary>
        /// Each test only forwards a transaction type key. The expected data for that key comes
        /// from InitTest.
        /// </summary>
        [Test]
        public async Task FnsTestDocumentNO_01_01()
        {
            await this.ContainerTest(DocumentTransactionType.DocumentNO);
        }

        [Test]
        public async Task FnsTestNoticeDocumentNP_04_07()
        {
            await this.ContainerTest(DocumentTransactionType.NoticeDocumentNP);
        }

        [Test]
        public async Task FnsTestAcceptanceResultDocumentNP_05_06()
        {
            await this.ContainerTest(DocumentTransactionType.AcceptanceResultDocumentNP);
        }

        [Test]
        public async Task FnsTestErrorMessage_01_01()
        {
            // Uses the ErrorPackageHandling key, the one key here that does not come from the
            // Document flow.
            await this.ContainerTest(ErrorTransactionType.ErrorMessage);
        }
    }
}
