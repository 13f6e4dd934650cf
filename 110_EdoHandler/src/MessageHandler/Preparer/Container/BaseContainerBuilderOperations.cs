using System;
using System.Collections.Generic;
using System.Linq;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Models;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace EdoHandler.MessageHandler.Preparer.Container
{
    /// <summary>
    /// Базовый класс для построений контейнеров с общими методами
    /// </summary>
    internal abstract class BaseContainerBuilderOperations
    {
        /// <summary>
        /// Метод, для заполнения <see cref="IPackage"/>
        /// </summary>
        /// <param name="package">Пакет документов</param>
        /// <param name="transactionType">Тип транзакции</param>
        /// <param name="docFlowId">>Уникальный идентификатор документопотока. Генерим, если он пустой</param>
        protected void FillPackage(IPackage package, TransactionType transactionType, string? docFlowId = null)
        {
            package.TransactionType = transactionType;
            package.DocFlowType = transactionType.GetDocFlowType();
            package.DocFlowId = string.IsNullOrEmpty(docFlowId) ? Guid.NewGuid().ToString("N") : docFlowId;
        }

        /// <summary>
        /// Добавить преобразованные документы в контейнер.
        /// </summary>
        /// <param name="container">Контейнер документов</param>
        /// <param name="attachmentsInfo">Информация о вложениях</param>
        /// <param name="documentPreparer">Реализация интерфейса преобразования запроса в документы внутри контейнера</param>
        protected void AddDocs(
            IContainer container,
            IList<IRegulationDocumentInfo>? attachmentsInfo,
            IDocumentPreparer documentPreparer)
        {
            // A null or empty attachment list adds nothing and is not an error.
            if (attachmentsInfo is not null && attachmentsInfo.Any())
            {
                foreach (var item in attachmentsInfo)
                {
                    // Documents are appended after those already in the container and keep the
                    // list order, so a caller that needs the main document first must add it
                    // before calling this.
                    container.Documents.Add(documentPreparer.CreateDocument(item));
                }
            }
        }
    }
}
