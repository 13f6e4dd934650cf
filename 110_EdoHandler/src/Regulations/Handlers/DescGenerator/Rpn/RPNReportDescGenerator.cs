/*
 * Builds the description for an RPN report. The RPN support description inside CommonDescFileInfo,
 * the year from the common info and the product description from web config are mapped into an
 * RpnReportDesc. That model is serialized to XML and wrapped in a document named TR_OTCHRPN.xml.
 * Unlike the FSS generators, this class derives straight from BaseDescGeneratorTransaction.
 */
using System.Threading.Tasks;
using Config.Interfaces;
using EdoHandler.Regulations.Models.DescGenerator;
using EdoHandler.Regulations.Models.DescGenerator.Department.Rpn.Report;
using EdoHandler.Regulations.Models.DescGenerator.Department.Rpn.Report.Xml;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments.RPN.DocFlow.Report;
using System.IO;

namespace EdoHandler.Regulations.Handlers.DescGenerator.Rpn
	{
	/// <summary>
	/// Генератор описания к отчету в РПН.
	/// </summary>
	public class RpnReportDescGenerator : BaseDescGeneratorTransaction
		{
		/// <inheritdoc/>
		public RpnReportDescGenerator (ITempManager tempManager, IXmlWithCacheSerializer withCacheSerializer, ILogger<RpnReportDescGenerator> logger, IDocumentFactory documentFactory, IWebAppConfig webAppConfig, IArchiveFactory archiveFactory) : base (tempManager, withCacheSerializer, logger, documentFactory, webAppConfig, archiveFactory)
			{
			}

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.TransactionType SupportTransactionType => TransactionType.ReportRPN;

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.DocumentType SupportDocumentType => DocumentType.Description;

		/// <inheritdoc/>
		public override async Task<IDocumentWithContent> GenerateDescFileInfo (CommonDescFileInfo descFileInfo)
			{
			var document = await GetDefaultDocAsync (descFileInfo);
			// The file name is fixed, so every RPN description document produced here carries the
			// same name whatever the report.
			document.OriginalFileName = "TR_OTCHRPN.xml";
			document.ContentType = "xml";
			return document;
			}

		/// <inheritdoc/>
		protected override Stream GenerateXmlDoc (CommonDescFileInfo commonInfo)
			{
			// OrgInfo must be present on the support description, since its Inn, Kpp and OrgName
			// are read below.
			var reportDescInfo = GetSupportDescription<RpnReportSupportDescription> (commonInfo.SupportInfo);
			// ProgramVersion is taken from the product info in web app config, not from the
			// support description, so it reflects the running application.
			var report = new RpnReportDesc
				{
				Year = commonInfo.Year,
				Period = reportDescInfo.Period,
				FormName = reportDescInfo.FormName,
				SupportInfo = new SupportInfo
					{
					TaxPayerInfo = new TaxPayerInfo
						{
						Inn = reportDescInfo.OrgInfo.Inn,
						Kpp = reportDescInfo.OrgInfo.Kpp,
						ProgramVersion = _webAppConfig.ProductInfo.CommonDesc,
						Name = reportDescInfo.OrgInfo.OrgName,
						},
					},
				};

			return SerializeXml (report);
			}
		}
	}
