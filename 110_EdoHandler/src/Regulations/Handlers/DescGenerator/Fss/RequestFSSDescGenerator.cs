using Config.Interfaces;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments.FSS.DocFlow.Subscription;

namespace EdoHandler.Regulations.Handlers.DescGenerator.Fss
	{
	/// <summary>
	/// Генератор описания к запросу сведений из ФСС.
	/// </summary>
	internal class RequestFSSDescGenerator : BaseFssDescGenerator
		{
		/// <inheritdoc/>
		public RequestFSSDescGenerator (ITempManager tempManager, IXmlWithCacheSerializer withCacheSerializer, ILogger<RequestFSSDescGenerator> logger, IDocumentFactory documentFactory, IWebAppConfig webAppConfig, IArchiveFactory archiveFactory) : base (tempManager, withCacheSerializer, logger, documentFactory, webAppConfig, archiveFactory)
			{
			}

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.TransactionType SupportTransactionType => TransactionType.RequestFSS;

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.DocumentType SupportDocumentType => DocumentType.Description;
		}
	}
