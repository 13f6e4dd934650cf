/*
 * Before each test, builds the expected package and document descriptions for six FNS
 * Representation containers that share one document flow. InitTest fills ContainersInfo with one
 * ContainerInfo per transaction type, holding the archive name, the package header and the
 * documents with their type, id, content type, flags and original file name. Each test method then
 * hands one transaction type to the inherited ContainerTest, so that key must already be in the
 * dictionary when the test runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NUnit.Framework;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.PackageDescription;
using FnsDocFlowType = ZalneTro.Departments.FNS.DocFlow.DocFlowType;
using RepresentationDocumentType = ZalneTro.Departments.FNS.DocFlow.Representation.DocumentType;
using RepresentationTransactionType = ZalneTro.Departments.FNS.DocFlow.Representation.TransactionType;

using WebModuleSystem.UnitTests.ContainerInfos;

namespace WebModuleSystem.UnitTests.Regulation.TestContainerParsers.FnsTests
{
	class TestContainerParserRepresentation : TestContainerParserCommon
	{
		/// <summary>
		/// NUnit runs this SetUp method before every test, so ContainersInfo is rebuilt from
		/// scratch each time and the Add calls never meet a key left over from an earlier test.
		/// </summary>
		[SetUp]
		public override async Task InitTest()
		{
			// NameOfFolder belongs to the base test class; this class only assigns it.
			NameOfFolder = "Docs\\FnsDocs\\cir12";

			await ScopedServiceProvider(async serviceProvider =>
			{
				// Both factories come from AppProvider, and every package and document below is
				// created through them, while ContainerInfo and Subject objects are created with
				// new.
				var packageFactory = AppProvider.GetService<IPackageFactory>();
				var documentFactory = AppProvider.GetService<IDocumentFactory>();

				// Keyed by transaction type, so each container below must use a different type,
				// because Dictionary.Add throws ArgumentException on a repeated key.
				ContainersInfo = new Dictionary<TransactionType, ContainerInfo>();

				// containerInfo and document are reused for every container; reassigning them is
				// harmless because each earlier object has already been added to the dictionary or
				// the document list.
				ContainerInfo containerInfo;

				containerInfo = new ContainerInfo();
				// The first container is sent by the "абонент" subject and is the only one with
				// three documents.
				containerInfo.Name = "FNS_1AL-LES_7707_b3497f81e597444abb64c91ad03b9e98_12_01_01.zip";
				containerInfo.Package = packageFactory.Create();
				// All six packages carry this same DocFlowId and the Representation flow type, so
				// they describe successive steps of one flow.
				containerInfo.Package.DocFlowId = "7f6dbf0df915482599a23c292af414da";
				containerInfo.Package.DocFlowType = (DocFlowType)FnsDocFlowType.Representation;
				containerInfo.Package.TransactionType = (TransactionType)RepresentationTransactionType.RepresentaionNP;
				// No SpecialOperator is set on packages whose Sender type is "абонент"; it is set
				// only on the three sent by a "налоговыйОрган" or "спецоператор" subject.
				containerInfo.Package.Sender = new Subject() { Id = "1AL-LES", Type = "абонент" };
				containerInfo.Package.Receiver = new Subject() { Id = "7707", Type = "налоговыйОрган" };

				// The Representation DocumentType value is cast to the shared DocumentType for
				// Create; the properties set afterwards are the values recorded for this document.
				var document = documentFactory.Create((DocumentType)RepresentationDocumentType.Representaion);
				document.IdDoc = "90a02e6759ae4ee29bb576daa4631390";
				document.ContentType = "xml";
				// Every document in this class is marked neither compressed nor encrypted.
				document.IsDocCompress = false;
				document.IsDocEncrypted = false;
				document.OriginalFileName = "ON_DOCNPNO_7707_7707_5003099460500301001_20220216_247D9F26-C39E-47C9-A81A-2EC679B89E5B.xml";

				containerInfo.Documents.Add(document);

				// The description document is placed in the same container as the main XML and the
				// jpeg application.
				document = documentFactory.Create((DocumentType)RepresentationDocumentType.Description);
				document.IdDoc = "1c04f312fcf0467689f58ca45482e768";
				document.ContentType = "xml";
				document.IsDocCompress = false;
				document.IsDocEncrypted = false;
				document.OriginalFileName = "TR_PROTDOC.xml";

				containerInfo.Documents.Add(document);

				document = documentFactory.Create((DocumentType)RepresentationDocumentType.Application);
				document.IdDoc = "280e578840eb4b59aebb3a1f86120470";
				// Content types here are short format names such as "xml" and "jpeg", not MIME
				// strings.
				document.ContentType = "jpeg";
				document.IsDocCompress = false;
				document.IsDocEncrypted = false;
				document.OriginalFileName = "9999_5003099460500301001_7707_25134C08-A14E-4D2E-A835-A064E6BE348D_20220216_FC20330A-F517-4915-BDE9-268F74450B1F.jpg";

				containerInfo.Documents.Add(document);

				ContainersInfo.Add((TransactionType)RepresentationTransactionType.RepresentaionNP, containerInfo);

				containerInfo = new ContainerInfo();
				// From here on, each container holds a single document.
				containerInfo.Name = "FNS_9965_1AL-LES_577f06ce8eb3ce3a82cf6fa347ab39a8_12_02_08.zip";
				containerInfo.Package = packageFactory.Create();
				containerInfo.Package.DocFlowId = "7f6dbf0df915482599a23c292af414da";
				containerInfo.Package.DocFlowType = (DocFlowType)FnsDocFlowType.Representation;
				containerInfo.Package.TransactionType = (TransactionType)RepresentationTransactionType.NoticeRepresentaionNO;
				containerInfo.Package.Sender = new Subject() { Id = "9965", Type = "налоговыйОрган" };
				containerInfo.Package.SpecialOperator = new Subject() { Id = "1AL", Type = "спецоператор" };
				containerInfo.Package.Receiver = new Subject() { Id = "1AL-LES", Type = "абонент" };

				// ReceiptNotice is used by three containers: this one and the two sent by the
				// "абонент" subject. The document type alone does not tell them apart; the
				// transaction type key does.
				document = documentFactory.Create((DocumentType)RepresentationDocumentType.ReceiptNotice);
				document.IdDoc = "f904b4e32f9746d184b8ccd78deafdcc";
				document.ContentType = "xml";
				document.IsDocCompress = false;
				document.IsDocEncrypted = false;
				document.OriginalFileName = "IZ_ONDOCNPNO_5003099460500301001_5003099460500301001_9965_20220216_c3de8de801f94f7da24c923f03cd634f.xml";

				containerInfo.Documents.Add(document);

				ContainersInfo.Add((TransactionType)RepresentationTransactionType.NoticeRepresentaionNO, containerInfo);

				// извещение о квитировании
				containerInfo = new ContainerInfo();
				containerInfo.Name = "FNS_7707_1AL-LES_102d4cae597f43faa346825c7f19c38e_12_04_06.zip";
				containerInfo.Package = packageFactory.Create();
				containerInfo.Package.DocFlowId = "7f6dbf0df915482599a23c292af414da";
				containerInfo.Package.DocFlowType = (DocFlowType)FnsDocFlowType.Representation;
				containerInfo.Package.TransactionType = (TransactionType)RepresentationTransactionType.AcceptanceResultRepresentaionNO;
				containerInfo.Package.Sender = new Subject() { Id = "7707", Type = "налоговыйОрган" };
				containerInfo.Package.SpecialOperator = new Subject() { Id = "1AL", Type = "спецоператор" };
				containerInfo.Package.Receiver = new Subject() { Id = "1AL-LES", Type = "абонент" };

				document = documentFactory.Create((DocumentType)RepresentationDocumentType.AcceptanceQuittance);
				document.IdDoc = "133c5ecbbdae43158180958a73f54850";
				document.ContentType = "xml";
				document.IsDocCompress = false;
				document.IsDocEncrypted = false;
				document.OriginalFileName = "KV_ONDOCNPNO_5003099460500301001_5003099460500301001_7707_20220216_3bea1d682c0646dba66c0a7a697a8513.xml";

				containerInfo.Documents.Add(document);

				ContainersInfo.Add((TransactionType)RepresentationTransactionType.AcceptanceResultRepresentaionNO, containerInfo);

				// ИУПД о получении извещения о квитировании
				containerInfo = new ContainerInfo();
				containerInfo.Name = "FNS_1AL-LES_7707_13e82a45058e418ca163174d33c94e31_12_06_08.zip";
				containerInfo.Package = packageFactory.Create();
				containerInfo.Package.DocFlowId = "7f6dbf0df915482599a23c292af414da";
				containerInfo.Package.DocFlowType = (DocFlowType)FnsDocFlowType.Representation;
				containerInfo.Package.TransactionType = (TransactionType)RepresentationTransactionType.NoticeAcceptanceResultNP;
				containerInfo.Package.Sender = new Subject() { Id = "1AL-LES", Type = "абонент" };
				containerInfo.Package.Receiver = new Subject() { Id = "7707", Type = "налоговыйОрган" };

				document = documentFactory.Create((DocumentType)RepresentationDocumentType.ReceiptNotice);
				document.IdDoc = "7d2f32d6a2c249b2b9c05dff24b9f5e8";
				document.ContentType = "xml";
				document.IsDocCompress = false;
				document.IsDocEncrypted = false;
				document.OriginalFileName = "IZ_KVONDOCNPNO_7707_7707_5003099460500301001_20220216_BF1C0CB6-92B2-4594-8CAC-D6C5D62ACE6C.xml";

				containerInfo.Documents.Add(document);

				ContainersInfo.Add((TransactionType)RepresentationTransactionType.NoticeAcceptanceResultNP, containerInfo);

				// ИУПД о подтверждении даты отправки
				containerInfo = new ContainerInfo();
				containerInfo.Name = "FNS_1AL_1AL-LES_c7a7beade38c4d6a978fdd8ddf5664a8_12_07_05.zip";
				containerInfo.Package = packageFactory.Create();
				containerInfo.Package.DocFlowId = "7f6dbf0df915482599a23c292af414da";
				containerInfo.Package.DocFlowType = (DocFlowType)FnsDocFlowType.Representation;
				containerInfo.Package.TransactionType = (TransactionType)RepresentationTransactionType.ConfirmationRepresentaionNO;
				// In this package, Sender and SpecialOperator are the same subject.
				containerInfo.Package.Sender = new Subject() { Id = "1AL", Type = "спецоператор" };
				containerInfo.Package.SpecialOperator = new Subject() { Id = "1AL", Type = "спецоператор" };
				containerInfo.Package.Receiver = new Subject() { Id = "1AL-LES", Type = "абонент" };

				document = documentFactory.Create((DocumentType)RepresentationDocumentType.DispatchDateConfirmation);
				document.IdDoc = "434da120f9164fcd8bcc60d6e218caae";
				document.ContentType = "xml";
				document.IsDocCompress = false;
				document.IsDocEncrypted = false;
				document.OriginalFileName = "PD_ONDOCNPNO_50030994605003AZ001_50030994605003AZ001_1AL_20220216_0e6e3d3590ae4618b86fa374fa8a5ba4.xml";

				containerInfo.Documents.Add(document);

				ContainersInfo.Add((TransactionType)RepresentationTransactionType.ConfirmationRepresentaionNO, containerInfo);

				// ЭД о получении ИУПД о подтверждении даты отправки
				containerInfo = new ContainerInfo();
				containerInfo.Name = "FNS_1AL-LES_1AL_1f793014f33641d4a11128fb3abcf8f7_12_08_08.zip";
				containerInfo.Package = packageFactory.Create();
				containerInfo.Package.DocFlowId = "7f6dbf0df915482599a23c292af414da";
				containerInfo.Package.DocFlowType = (DocFlowType)FnsDocFlowType.Representation;
				containerInfo.Package.TransactionType = (TransactionType)RepresentationTransactionType.NoticeConfirmationNP;
				containerInfo.Package.Sender = new Subject() { Id = "1AL-LES", Type = "абонент" };
				// The receiver is the "спецоператор" subject that sent the previous container, not
				// the tax authority.
				containerInfo.Package.Receiver = new Subject() { Id = "1AL", Type = "спецоператор" };

				document = documentFactory.Create((DocumentType)RepresentationDocumentType.ReceiptNotice);
				document.IdDoc = "f613812edb554d1ab331a99fb5cdae74";
				document.ContentType = "xml";
				document.IsDocCompress = false;
				document.IsDocEncrypted = false;
				document.OriginalFileName = "IZ_PDONDOCNPNO_1AL_1AL_50030994605003AZ001_20220216_8133AFF1-BF23-439D-8A7F-7DE46BCD4D2A.xml";

				containerInfo.Documents.Add(document);

				ContainersInfo.Add((TransactionType)RepresentationTransactionType.NoticeConfirmationNP, containerInfo);
			});
		}

		/// <summary>
		/// Each test passes one transaction type that InitTest registered as a key in
		/// ContainersInfo; the suffix of the method name repeats the last two numeric groups of
		/// that container's archive name.
		/// </summary>
		[Test]
		public async Task FnsTestRepresentaionNP_01_01()
		{
			await ContainerTest(RepresentationTransactionType.RepresentaionNP);
		}

		[Test]
		public async Task FnsTestNoticeRepresentaionNO_02_08()
		{
			await ContainerTest(RepresentationTransactionType.NoticeRepresentaionNO);
		}

		[Test]
		public async Task FnsTestAcceptanceResultRepresentaionNO_04_06()
		{
			await ContainerTest(RepresentationTransactionType.AcceptanceResultRepresentaionNO);
		}

		[Test]
		public async Task FnsTestNoticeAcceptanceResultNP_06_08()
		{
			await ContainerTest(RepresentationTransactionType.NoticeAcceptanceResultNP);
		}

		[Test]
		public async Task FnsTestConfirmationRepresentaionNO_07_05()
		{
			await ContainerTest(RepresentationTransactionType.ConfirmationRepresentaionNO);
		}

		/// <summary>
		/// This is the last step described in setup: the notice addressed back to the
		/// "спецоператор" subject.
		/// </summary>
		[Test]
		public async Task FnsTestNoticeConfirmationNP_08_08()
		{
			await ContainerTest(RepresentationTransactionType.NoticeConfirmationNP);
		}
	}
}
