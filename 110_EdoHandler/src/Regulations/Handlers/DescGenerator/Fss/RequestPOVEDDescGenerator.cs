using Config.Interfaces;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity;

namespace EdoHandler.Regulations.Handlers.DescGenerator.Fss
	{
	/// <summary>
	/// Генератор описания к запросу на подтверждение основного вида экономической деятельности в ФСС.
	/// </summary>
	internal class RequestPOVEDDescGenerator : BaseFssDescGenerator
		{
		/// <inheritdoc/>
		public RequestPOVEDDescGenerator (ITempManager tempManager, IXmlWithCacheSerializer withCacheSerializer, ILogger<RequestPOVEDDescGenerator> logger, IDocumentFactory documentFactory, IWebAppConfig webAppConfig, IArchiveFactory archiveFactory) : base (tempManager, withCacheSerializer, logger, documentFactory, webAppConfig, archiveFactory)
			{
			}

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.TransactionType SupportTransactionType => TransactionType.RequestPOVED;

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.DocumentType SupportDocumentType => DocumentType.Description;
		}
	}
