using Config.Interfaces;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments.FSS.DocFlow.SickLeave;

namespace EdoHandler.Regulations.Handlers.DescGenerator.Fss
	{
	/// <summary>
	/// Генератор описания к сведениям об осуществлении страхователем выплат застрахованным лицам за счет средств фонда социального страхования по электронному листку нетрудоспособности.
	/// </summary>
	internal class InsurerInformationELNDescGenerator : BaseFssDescGenerator
		{
		/// <inheritdoc/>
		public InsurerInformationELNDescGenerator (ITempManager tempManager, IXmlWithCacheSerializer withCacheSerializer, ILogger<InsurerInformationELNDescGenerator> logger, IDocumentFactory documentFactory, IWebAppConfig webAppConfig, IArchiveFactory archiveFactory) : base (tempManager, withCacheSerializer, logger, documentFactory, webAppConfig, archiveFactory)
			{
			}

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.TransactionType SupportTransactionType => TransactionType.InsurerInformationELN;

		/// <inheritdoc/>
		public override ZalneTro.Abstractions.Abstract.DocumentType SupportDocumentType => DocumentType.Description;
		}
	}
