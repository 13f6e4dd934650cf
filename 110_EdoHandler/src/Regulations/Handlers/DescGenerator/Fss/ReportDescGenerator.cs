using Config.Interfaces;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments.FSS.DocFlow.Report;

namespace EdoHandler.Regulations.Handlers.DescGenerator.Fss
	{
	/// <summary>
	/// Генератор описания к отчету в ФСС.
	/// </summary>
	internal class ReportDescGenerator : BaseFssDescGenerator
		{
		/// <inheritdoc/>
		public ReportDescGenerator (ITempManager tempManager, IXmlWithCacheSerializer withCacheSerializer, ILogger<ReportDescGenerator> logger, IDocumentFactory documentFactory, IWebAppConfig webAppConfig, IArchiveFactory archiveFactory) : base (tempManager, withCacheSerializer, logger, documentFactory, webAppConfig, archiveFactory)
			{
			}

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.TransactionType SupportTransactionType => TransactionType.Report;

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.DocumentType SupportDocumentType => DocumentType.Description;
		}
	}
