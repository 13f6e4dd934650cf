/*
 * Builds the description of an outgoing message header from the given header data. The attachment
 * name comes from the container, and the flow id and transaction type come from its package.
 * Sender, receiver and parent id are copied as given. The transaction type's department is used to
 * ask the injected factory for a generator, and that generator builds the department-specific
 * additional data from the same header data.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Header;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Header.Data;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.Regulations.Models.HeaderGenerator;
using ZalneTro.Abstractions.Extensions.Regulations;


namespace EdoHandler.MessageHandler.Preparer.Header
{
    /// <summary>
    /// Генератор данных заголовка
    /// </summary>
    internal class HeaderDataGenerator : IHeaderDataGenerator
    {
        private readonly ISupportMessageHeaderDataGeneratorFactory _supMessageHeaderDataGenFactory;

        /// <inheritdoc />
        public HeaderDataGenerator(ISupportMessageHeaderDataGeneratorFactory supMessageHeaderDataGenFactory)
        {
            _supMessageHeaderDataGenFactory = supMessageHeaderDataGenFactory;
        }

        /// <inheritdoc />
        public NewHeaderDescription GetHeaderDescription(IHeaderData headerData)
        {
            // The container must hold at least one document, because the document type is read
            // from Documents[0] and an empty list makes that index fail.
            NewHeaderDescription headerDescription = new NewHeaderDescription
            {
                Attachment = new AttachmentInfo()
                {
                    Name = headerData.Container.ContainerName
                },
                DocFlowId = headerData.Container.Package.DocFlowId,
                From = headerData.From,
                To = headerData.To,
                TransactionType = headerData.Container.Package.TransactionType,
                AdditionalData = _supMessageHeaderDataGenFactory
                    .GetGenerator(
                        headerData.Container.Package.TransactionType.GetDepartmentType())
                        .GenData(headerData),
                DocumentType = headerData.Container.Documents[0].DocumentType,
                ParentMid = headerData.ParentMid
            };

            return headerDescription;
        }
    }
}
