/*
 * Opens WebView2 windows, owned by a native parent window, for view models made by the view-model
 * factory. Each public Show method creates the view model for the requested type and fills in the
 * call's data. It then runs the shared private Show, which builds the window, sets its owner and
 * calls Call. Methods that take a continuation attach it to the view model's RedirectResult and
 * report a ShowWindowResult when that task ends. Errors are logged and rethrown as
 * WebModuleSystemException; an error from the private Show is wrapped a second time by the public
 * method.
 */
using System;
using System.Windows.Interop;
using Common.Interfaces.Exceptions;
using Common.View;
using Common.View.Models;
using Common.View.ViewModels;
using Common.ViewMain;
using Helper.Static.Common;
using Microsoft.Extensions.Logging;
using View.Factory.Interfaces;
using WebModuleSystem.Interfaces.Window;
using ZalneTro.Abstractions.Abstract;
using Services.Shared.Interfaces;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Models;
using IHandlerResult = Router.Interfaces.Results.IHandlerResult;

namespace WebModuleSystem
{
    public class Window : IWindow
    {
        /// <summary>
        /// Typed by WebView2Window because the same logger is handed to every window this class
        /// creates.
        /// </summary>
        private readonly ILogger<WebView2Window> _logger;
        private readonly IViewModelFactory _viewModelFactory;
        private readonly IKeyValueCache _cache;
        private readonly IHandleErrorProcessor _handleErrorProcessor;

        public Window(
            ILogger<WebView2Window> logger,
            IServiceProvider provider,
            IViewModelFactory viewModelFactory,
            IKeyValueCache cache,
            IHandleErrorProcessor handleErrorProcessor)
        {
            _logger = logger;
            _viewModelFactory = viewModelFactory;
            _cache = cache;
            _handleErrorProcessor = handleErrorProcessor;
        }

        [STAThread]
        public void Show(IntPtr parentWindowHandle, ViewModelType modelType)
        {
            try
            {
                var viewModel = _viewModelFactory.CreateViewModel(modelType);
                Show(viewModel, parentWindowHandle);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при работе окна!");
                // The message joins a fixed prefix with all inner exception messages, so callers
                // see the whole chain as text.
                throw new WebModuleSystemException("Ошибка при работе окна! \n" + e.GetAllInnerExceptionMessage(), e);
            }
        }

        [STAThread]
        public void ShowWithBoxname(string boxname, IntPtr parentWindowHandle, ViewModelType modelType)
        {
            try
            {
                // Here the box name travels through the shared key-value cache under a fixed key
                // instead of the view model's BoxName, and this call never removes it afterwards.
                _cache.Set("fss_req_boxname", boxname);
                var viewModel = _viewModelFactory.CreateViewModel(modelType);
                Show(viewModel, parentWindowHandle);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при работе окна!");
                throw new WebModuleSystemException("Ошибка при работе окна! \n" + e.GetAllInnerExceptionMessage(), e);
            }
        }

        [STAThread]
        public void ShowWithDocument(string boxname, DocumentType documentType,IntPtr parentWindowHandle,
            ViewModelType modelType,
            Action<IShowWindowResult>? continueAction)
        {
            try
            {
                var viewModel = _viewModelFactory.CreateViewModel(modelType);
                viewModel.BoxName = boxname;
                
                // Only view models that implement IDocumentViewModel take the document type; for
                // any other view model the type is ignored and the window still opens.
                if (viewModel is IDocumentViewModel documentViewModel)
                {
                    documentViewModel.DocumentType = documentType;
                }
                    
                Show(viewModel, parentWindowHandle);
                // The continuation is attached only after Show returns. If RedirectResult has
                // already finished by then, ContinueWith still runs the callback.
                SetViewResultAction(viewModel, continueAction);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при работе окна!");
                throw new WebModuleSystemException(e.GetAllInnerExceptionMessage() ?? "", e);
            }
        }
        
        

        /// <summary>
        /// Success is true only when the task completed without fault or cancellation and its
        /// result has StatusCode 200. Status 200 with a SuccessDesc gives Message set to its
        /// FilePath. Status 400 with an ErrorDesc whose header is "H" and text is "T" gives false
        /// and "H\nT". Status 200 with an ErrorDesc, or any other result, gives an empty message. A
        /// faulted or cancelled task gives false and a fixed error text. With a null continueAction
        /// nothing is attached.
        /// </summary>
        private static void SetViewResultAction(CommonViewModel viewModel, Action<IShowWindowResult>? continueAction)
        {
            if (continueAction != null)
            {
                viewModel.RedirectResult.ContinueWith(task =>
                {
                    // Short-circuit order keeps task.Result from being read on a faulted or
                    // cancelled task, where reading it would throw.
                    var success = task.IsCompletedSuccessfully && task.Result != null && task.Result.StatusCode == 200;
                    var message = task.IsCompletedSuccessfully switch
                    {
                        true => (success, task.Result?.Result) switch
                        {
                            (true, SuccessDesc successDesc) => successDesc.FilePath,
                            (false, ErrorDesc err) => err.Header + "\n" + err.ErrorText,
                            _ => ""
                        },
                        false => "Ошибка при выполнении операции"
                    };
                    continueAction(new ShowWindowResult{Success = success,Message = message});
                });
            }
        }

        [STAThread]
        public void ShowWithDepartment(string boxname, DepartmentType departmentType, IntPtr parentWindowHandle, ViewModelType modelType,
            Action<IShowWindowResult>? continueAction)
        {
            try
            {
                var viewModel = _viewModelFactory.CreateViewModel(modelType);
                viewModel.BoxName = boxname;

                // As in ShowWithDocument, the department type is applied only when the view model
                // supports it.
                if (viewModel is IDepartmentViewModel departmentViewModel)
                {
                    departmentViewModel.DepartmentType = departmentType;
                }
                
                Show(viewModel, parentWindowHandle);

                SetViewResultAction(viewModel, continueAction);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при работе окна!");
                throw new WebModuleSystemException(e.GetAllInnerExceptionMessage() ?? "", e);
            }
        }

        [STAThread]
        public void ShowFile(string boxname, string filePath,string resultFileFolder, IntPtr parentWindowHandle, 
            ViewModelType modelType,
            Action<IShowWindowResult>? continueAction)
        {
            try
            {
                var viewModel = _viewModelFactory.CreateViewModel(modelType);
                viewModel.BoxName = boxname;
                // ResultFileFolder is set on every view model, but the file path only on
                // file-editor view models.
                viewModel.ResultFileFolder = resultFileFolder;
                
                if (viewModel is IFileEditorViewModel fileEditorViewModel)
                {
                    fileEditorViewModel.FilePath = filePath;
                }
                
                Show(viewModel, parentWindowHandle);
                SetViewResultAction(viewModel, continueAction);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при работе окна!");
                throw new WebModuleSystemException(e.GetAllInnerExceptionMessage() ?? "", e);
            }
        }

        private void Show(CommonViewModel viewModel, IntPtr parentWindowHandle)
        {
            try
            {
                // Each call creates a new window, bound to the given view model through
                // DataContext.
                var window= new WebView2Window(_logger)
                {
                    DataContext = viewModel
                };
                var windowInteropHelper = new WindowInteropHelper(window);
                // Setting Owner to the native handle makes the WPF window owned by that parent
                // window, so it stays above the parent and minimises with it.
                windowInteropHelper.Owner = parentWindowHandle;
                window.Call();
            }
            catch (Exception e)
            {
                // The error processor turns the exception into a handler result. When that result
                // holds an ErrorDesc, only its text is thrown, with no inner exception and no log
                // entry here.
                var result = _handleErrorProcessor.ProcessError("открытия окна", e);
                if (result is { Result: ErrorDesc desc })
                {
                    throw new WebModuleSystemException(desc.ErrorText);
                }

                _logger.LogError(e, "Ошибка при работе окна!");
                // In the fallback the exception is logged and wrapped here, and the public caller
                // then logs and wraps it again.
                throw new WebModuleSystemException("Ошибка при работе окна! \n" + e.GetAllInnerExceptionMessage(), e);
            }
        }
    }
}
