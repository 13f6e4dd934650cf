/*
 * Base class for FSS description generators. It turns the FSS support description carried in a
 * CommonDescFileInfo into an FssDesc XML stream, and wraps that stream in a document named
 * описание.xml. Subclasses choose only the transaction type and document type they serve, and the
 * transaction type decides whether Kps is forced to "eln".
 */
using System.Threading.Tasks;
using Config.Interfaces;
using EdoHandler.Regulations.Models.DescGenerator;
using EdoHandler.Regulations.Models.DescGenerator.Department.Fss;
using EdoHandler.Regulations.Models.DescGenerator.Department.Fss.Xml;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments.FSS.DocFlow.RequestSickLeave;
using ZalneTro.Departments.FSS.DocFlow.SickLeave;
using System.IO;

namespace EdoHandler.Regulations.Handlers.DescGenerator.Fss
	{
	/// <summary>
	/// Генератор описания к отчету в ФСС.
	/// </summary>
	internal abstract class BaseFssDescGenerator : BaseDescGeneratorTransaction
		{
		/// <summary>
		/// Subclasses pass their own ILogger&lt;T&gt;. This compiles because the type parameter of
		/// ILogger is covariant.
		/// </summary>
		public BaseFssDescGenerator (ITempManager tempManager, IXmlWithCacheSerializer withCacheSerializer, ILogger<BaseFssDescGenerator> logger, IDocumentFactory documentFactory, IWebAppConfig webAppConfig, IArchiveFactory archiveFactory) : base (tempManager, withCacheSerializer, logger, documentFactory, webAppConfig, archiveFactory)
			{
			}

		/// <inheritdoc/>
		public override async Task<IDocumentWithContent> GenerateDescFileInfo (CommonDescFileInfo descFileInfo)
			{
			var result = await GetDefaultDocAsync (descFileInfo);
			result.ContentType = "xml";
			result.OriginalFileName = "описание.xml";
			return result;
			}

		/// <inheritdoc/>
		protected override Stream GenerateXmlDoc (CommonDescFileInfo commonInfo)
			{
			var reportDescInfo = GetSupportDescription<FssSupportDescription> (commonInfo.SupportInfo);
			// Only the RequestELN and InsurerInformationELN subclasses match here. For them, the
			// Kps from the support description is overwritten; for the others it passes through
			// unchanged.
			if (SupportTransactionType == ZalneTro.Departments.FSS.DocFlow.RequestSickLeave.TransactionType.RequestELN || SupportTransactionType == ZalneTro.Departments.FSS.DocFlow.SickLeave.TransactionType.InsurerInformationELN)
				{
				reportDescInfo.Kps = "eln";
				}

			// Year comes from the common info, not from the FSS support description; every other
			// field is copied as is.
			var report = new FssDesc
				{
				Type = reportDescInfo.Type,
				FormatVersion = reportDescInfo.FormatVersion,
				FormName = reportDescInfo.FormName,
				Rns = reportDescInfo.Rns,
				Kps = reportDescInfo.Kps,
				NameProgram = reportDescInfo.NameProgram,
				Period = reportDescInfo.Period,
				Year = commonInfo.Year,
				Upoln = reportDescInfo.Upoln,
				UpolnDoc = reportDescInfo.UpolnDoc
				};

			return SerializeXml (report);
			}
		}
	}
