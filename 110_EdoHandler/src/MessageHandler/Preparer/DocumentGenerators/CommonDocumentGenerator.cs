using System.IO;
using System.Text;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentGenerators;
using EdoHandler.MessageHandler.Interface.Models.Unformal;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;

namespace EdoHandler.MessageHandler.Preparer.DocumentGenerators
{
    /// <summary>
    /// Класс генератора содержимого для обычного письма
    /// </summary>
    internal class CommonDocumentGenerator : IDocumentGenerator
    {
        /// <summary>
        /// Диспозер
        /// </summary>
        private readonly IDisposeManager _diposeManager;
        
        /// <summary>
        /// Фабрика документа
        /// </summary>
        private readonly IDocumentFactory _documentFactory;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="diposeManager">Диспозер</param>
        /// <param name="documentFactory">Фабрика документа</param>
        public CommonDocumentGenerator(IDisposeManager diposeManager, IDocumentFactory documentFactory)
        {
            _diposeManager = diposeManager;
            _documentFactory = documentFactory;
        }

        /// <summary>
        /// Создает документ
        /// </summary>
        /// <param name="mailFile">Файл сообщения</param>
        /// <returns>Тело письма в виде вложения</returns>
        public IDocumentWithContent CreateDocument(IMailFile mailFile)
        {
            var document = _documentFactory.CreateWithContent(mailFile.DocumentType);
            // The text is encoded as Windows-1251, so characters outside that code page are not
            // kept. On .NET 5, code page 1251 is available only after CodePagesEncodingProvider is
            // registered; otherwise GetEncoding throws.
            document.Content = new MemoryStream(Encoding.GetEncoding(1251).GetBytes(mailFile.FileContent));
            // The stream is not disposed here. The dispose manager owns it, so it stays open for
            // the document until the manager releases it.
            _diposeManager.AsyncDisposables.Add(document.Content);
            // This content type must stay in step with the 1251 encoding used above.
            document.ContentType = "plain1251";
            return document;
        }
    }
}
