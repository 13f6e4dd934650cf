/*
 * Builds an outgoing PFR EFS report container from one XML file on disk and saves it to a given
 * path. CreatePreparedContainer opens a DI scope, logs the request and delegates to
 * CreateContainer. That method resolves the factories from the scope, fills the package with a
 * fixed receiver and the subscriber's RNS as sender, attaches the file, packs the documents and
 * writes the result. Failures are logged and rethrown.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Models.Efs;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Departments;
using ZalneTro.PackageDescription;

namespace EdoHandler.MessageHandler.Preparer.Container
{
    /// <inheritdoc/>
    internal class EfsMessageHandler : IEfsMessageHandler
    {
        private readonly ILogger<EfsMessageHandler> _logger;
        private readonly IServiceProvider _serviceProvider;

        public EfsMessageHandler(ILogger<EfsMessageHandler> logger, IServiceProvider serviceProvider)
        {
            _logger = logger;
            _serviceProvider = serviceProvider;
        }

        /// <inheritdoc/>
        public async Task CreatePreparedContainer(EfsContainerInfo containerInfo)
        {
            // Services are resolved from this scope, which lives until the method ends, after the
            // container has been saved.
            using var scope = _serviceProvider.CreateScope();
            var sp = scope.ServiceProvider;

            _logger.LogInformation("Формируем контейнер с ЕФС из файла " +
                containerInfo.MainFilePath +
                " для ящика " +
                containerInfo.BoxName +
                " с выбранным РНС " +
                containerInfo.Rns);

            try
            {
                await CreateContainer(containerInfo, sp);
            }
            catch (System.Exception ex)
            {
                _logger.LogError($"Ошибка при формировании контейнера: {ex}");
                // Rethrown unchanged, so the caller sees the original exception, and the success
                // message below is logged only when nothing failed.
                throw;
            }

            _logger.LogInformation("Контейнер успешно сформирован и сохранен по пути " + containerInfo.SavePath);
        }

        private async Task CreateContainer(EfsContainerInfo containerInfo, IServiceProvider sp)
        {
            var container = sp.GetService<IContainerFactory>().Create(DepartmentType.Pfr);

            var doc = sp.GetService<IDocumentFactory>().CreateWithContent(ZalneTro.Departments.PFR.DocFlow.ReportEfs.DocumentType.ReportEfs);

            container.Package.TransactionType = ZalneTro.Departments.PFR.DocFlow.ReportEfs.TransactionType.ReportEfs;
            container.Package.DocFlowType = ZalneTro.Departments.PFR.DocFlow.DocFlowType.ReportEfs;
            container.Package.DocFlowId = System.Guid.NewGuid().ToString("N");
            // The receiver is fixed, while the sender comes from containerInfo.Rns.
            container.Package.Receiver = new Subject
            {
                Id = "PFR-001",
                Type = "ПФР",
            };
            container.Package.Sender = new Subject
            {
                Id = containerInfo.Rns,
                Type = "абонент",
            };

            var fileName = System.IO.Path.GetFileName(containerInfo.MainFilePath);

            doc.OriginalFileName = fileName;
            doc.IdDoc = System.Guid.NewGuid().ToString("N");
            doc.ContentType = "xml";
            // The file stays open as document content and is registered with the dispose manager
            // instead of a using block, because packing and saving below still read it.
            doc.Content = File.Open(containerInfo.MainFilePath, FileMode.Open, FileAccess.ReadWrite);

            sp.GetService<IDisposeManager>().AsyncDisposables.Add(doc.Content);

            container.Documents.Add(doc);

            await sp.GetService<IDocumentPreparer>().PackDocumentsAsync(container.Documents);
            // Packing happens before the target file is created. FileMode.Create overwrites any
            // existing file at SavePath.
            await using var file = File.Open(containerInfo.SavePath, FileMode.Create, FileAccess.ReadWrite);
            await container.SaveAsAsync(file);
        }
    }
}
