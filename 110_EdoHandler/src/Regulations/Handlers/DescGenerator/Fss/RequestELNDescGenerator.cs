using Config.Interfaces;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments.FSS.DocFlow.RequestSickLeave;

namespace EdoHandler.Regulations.Handlers.DescGenerator.Fss
	{
	/// <summary>
	/// Генератор описания к запросу сведений по электронному листку нетрудоспособности в ФСС.
	/// </summary>
	internal class RequestELNDescGenerator : BaseFssDescGenerator
		{
		/// <inheritdoc/>
		public RequestELNDescGenerator (ITempManager tempManager, IXmlWithCacheSerializer withCacheSerializer, ILogger<RequestELNDescGenerator> logger, IDocumentFactory documentFactory, IWebAppConfig webAppConfig, IArchiveFactory archiveFactory) : base (tempManager, withCacheSerializer, logger, documentFactory, webAppConfig, archiveFactory)
			{
			}

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.TransactionType SupportTransactionType => TransactionType.RequestELN;

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.DocumentType SupportDocumentType => DocumentType.Description;
		}
	}
