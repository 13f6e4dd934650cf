/*
 * Builds the description for a statistical report. The stat support description from
 * CommonDescFileInfo, with the year taken from the common info, is mapped into a StatReportDesc
 * and serialized to XML. GenerateDescFileInfo sets only the content type, so the file name stays
 * whatever GetDefaultDocAsync produced.
 */
using System.Threading.Tasks;
using Config.Interfaces;
using EdoHandler.Regulations.Models.DescGenerator;
using EdoHandler.Regulations.Models.DescGenerator.Department.Stat.Report;
using EdoHandler.Regulations.Models.DescGenerator.Department.Stat.Report.Xml;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments.CYROVEL.DocFlow.Report;
using System.IO;

namespace EdoHandler.Regulations.Handlers.DescGenerator
	{
	/// <summary>
	/// Генератор описания к статистическому отчету.
	/// </summary>
	public class StatReportDescDescGenerator : BaseDescGeneratorTransaction
		{
		/// <inheritdoc/>
		public StatReportDescDescGenerator (ITempManager tempManager, IXmlWithCacheSerializer withCacheSerializer, ILogger<BaseDescGeneratorTransaction> logger, IDocumentFactory documentFactory, IWebAppConfig webAppConfig, IArchiveFactory archiveFactory) : base (tempManager, withCacheSerializer, logger, documentFactory, webAppConfig, archiveFactory)
			{
			}

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.TransactionType SupportTransactionType => TransactionType.Report;

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.DocumentType SupportDocumentType => DocumentType.ReportDescription;

		/// <inheritdoc/>
		public override async Task<IDocumentWithContent> GenerateDescFileInfo (CommonDescFileInfo descFileInfo)
			{
			// Unlike the other generators, this one assigns no OriginalFileName. The document type
			// it serves is ReportDescription rather than Description.
			var result = await GetDefaultDocAsync (descFileInfo);
			result.ContentType = "xml";
			return result;
			}

		/// <inheritdoc/>
		protected override Stream GenerateXmlDoc (CommonDescFileInfo commonInfo)
			{
			var reportDescInfo = GetSupportDescription<StatReportSupportDescription> (commonInfo.SupportInfo);
			// Form name and id are grouped into a nested FormInfo. Period type, period number,
			// report type and report number are copied unchanged from the support description.
			var report = new StatReportDesc
				{
				FormInfo = new FormInfo { Name = reportDescInfo.FormName, Id = reportDescInfo.FormId },
				Year = commonInfo.Year,
				PeriodType = reportDescInfo.PeriodType,
				PeriodNumber = reportDescInfo.PeriodNumber,
				ReportType = reportDescInfo.ReportType,
				ReportNumber = reportDescInfo.ReportNumber,
				};

			return SerializeXml (report);
			}
		}
	}
