/*
 * Main FSS window view model; it hands local redirects to EditViewModel. It intercepts the
 * OpenImportFss redirect and handles it by letting the user pick an XML response file. The file is
 * copied into the export folder of the doc flow's box, and the redirect is replaced with a plain
 * 200 or 400 router result. All other results go straight to the base handler.
 */
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Microsoft.Extensions.Logging;
using Router.Interfaces;
using System;
using System.IO;
using Common.View.ViewModels;
using Common.View.ViewModels.Generics;
using System.Threading.Tasks;
using Microsoft.Win32;
using Router.Fss.Models;
using Router.Shared.Results;
using Router.Interfaces.Results;
using Db.Interfaces.MainDb.Base;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ExportFolder;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro.Abstractions.Extensions.Regulations;
using FssDocFlowType = ZalneTro.Departments.FSS.DocFlow.DocFlowType;
using Notification = ZalneTro.Departments.FSS.DocFlow.Notification;

namespace Fss.View
{
    public class FssCommonViewModelWindow : WindowCommonViewModel<FssDocFlow>
    {
        private readonly IDocFlowsRepo<FssDocFlow> _docFlowsRepo;
        private readonly IExportFolder _exportFolder;
        private readonly ILogger<FssCommonViewModelWindow> _logger;

        public override bool ThrowExceptionOnInitFail { get; } = true;

        public FssCommonViewModelWindow(IWebAppConfig webAppConfig, ILogger<FssCommonViewModelWindow> logger, IRouter router, IServiceProvider serviceProvider, IHandlerResultFactory resultFactory, IDocFlowsRepo<FssDocFlow> docFlowsRepo, IExportFolder exportFolder) : base(webAppConfig, logger, router, serviceProvider, resultFactory)
        {
            _logger = logger;
            _docFlowsRepo = docFlowsRepo;
            _exportFolder = exportFolder;
            SetLoadingText("Загрузка");
        }



        public override string WindowCaption => "ФСС";

        public override string StartAddress { get => WebRootAddress + "#/fss"; set => throw new NotSupportedException();}

        protected override CommonViewModel  CreateViewModelForLocalRedirect()
        {
            // ActivatorUtilities resolves EditViewModel's constructor arguments from the service
            // provider, so every dependency it needs must be registered there.
            return ActivatorUtilities.CreateInstance<EditViewModel>(ServiceProvider);
            
        }

        protected override async Task HandlerResult(IRouteMessage message, IHandlerResult result)
        {
            // Only redirects carrying OpenImportFss are handled here; the original result is
            // replaced before being passed on to the base handler.
            if (result is IHandlerRedirectResult redirectResult && redirectResult.Result is OpenImportFss resultObject)
            {

                    (bool success, string? message1) = await OpenFileImportDialogForDepartment(resultObject.Id);

                    if (success)
                    {
                        result = new RouterResult(200, message.RequestId);
                    }
                    else
                    {
                        // CustomError is true only when a message is present; in the shown code
                        // the one false outcome, user cancellation, always carries one.
                        result = new RouterResult(400, message.RequestId,
                            new { Message = message1, CustomError = !string.IsNullOrEmpty(message1) });
                    }
                
            }

            // If the import throws, the exception leaves this method and the base handler is not
            // reached.
            await base.HandlerResult(message, result);
        }

        private async  Task<(bool success, string? message)> OpenFileImportDialogForDepartment(long idDocFlow)
        {
            try
            {

                var docFlow = await _docFlowsRepo.GetFirstOrDefaultById(idDocFlow);

                if (docFlow == null)
                {
                    throw new Exception($"Не найден ЭДО с id {idDocFlow}");
                }
                
                // Other doc flow types only produce a warning; the import still continues.
                if (docFlow.DocFlowType != FssDocFlowType.Notification.GetCode())
                {
                    _logger.LogWarning($"Не поддерживается для ЭДО {docFlow.DocFlowType}");
                }

                // Create receives the box name and returns the folder path the chosen file is
                // copied into.
                var folderName = _exportFolder.Create(docFlow.BoxName);

                    _logger.LogInformation($"Начинаем процесс импорта ответа на требование с id {idDocFlow}");


                    var openDialog = new OpenFileDialog
                    {
                        DefaultExt = ".xml",
                        Filter = "XML Files (*.xml)|*.xml",
                        Multiselect = false,
                        CheckFileExists = true
                    };

                    var resultDialog = openDialog.ShowDialog();

                    // ShowDialog returns a nullable bool; null is treated as a failure and thrown,
                    // while false means the user cancelled.
                    if (!resultDialog.HasValue)
                    {
                        throw new Exception("Не удалось импортировать файл!");
                    }

                    if (!resultDialog.Value)
                    {
                        _logger.LogWarning($"Отменено пользователем!");
                        return (false, "Отменено пользователем!");
                    }

                    string nameRequestForFile;

                    var nameFile = Path.GetFileName(openDialog.FileName);


                    // A file whose name already carries one of the response prefixes keeps its
                    // name unchanged.
                    if (nameFile.StartsWith("responseDocKp_") || nameFile.StartsWith("responseDocVp_"))
                    {
                        nameRequestForFile = nameFile;
                    }
                    else
                    {
                        // The prefix follows the requirement type: desk audit gives
                        // "responseDocKp_" and on-site inspection gives "responseDocVp_". Any
                        // other type throws.
                        var prefixNameFile = docFlow.MainDocumentType switch
                        {
                            var t when t == Notification.DocumentType.RequirementDocumentsDeskAudit.GetCode() => "responseDocKp_",
                            var t when t == Notification.DocumentType.RequirementDocumentsOnSiteInspection.GetCode() => "responseDocVp_",
                            _ => throw new Exception($"Не поддерживается тип документа {docFlow.MainDocumentType}")
                        };

                        // With Rns "123" the name is "responseDocKp_123_" followed by today's date
                        // as dd_MM_yyyy, a new GUID and "_request.xml". The GUID keeps repeated
                        // imports on the same day distinct.
                        nameRequestForFile = prefixNameFile + docFlow.Rns + "_" + DateTime.Now.ToString("dd_MM_yyyy") +
                                             "_" + Guid.NewGuid() + "_request.xml";
                    }

                    var destPath = Path.Combine(folderName, nameRequestForFile);

                    // An existing file with the same name is overwritten.
                    File.Copy(openDialog.FileName, destPath, true);
                    _logger.LogTrace($"процесс импорта ответа на требование с id {idDocFlow} конец");
                

            }
            catch (Exception ex)
            {
                _logger.LogError($"При подготовке к импорту файла - ошибка! {ex.Message}");
                // Every failure is logged and rethrown, so the only (false, message) return is
                // cancellation.
                throw;
            }

            return (true, null);
        }
        
    }
}
