/*
 * An abstract WPF view model that hosts a WebView2 control and switches a window between a loading
 * preloader and the web view through bindable properties. OnInitialize creates the WebView2
 * environment once, initializes the control, attaches handlers, applies settings, optionally turns
 * on DevTools console logging, runs the AfterInitialize hook, records success or failure in a
 * shared state service, and navigates to StartAddress. After each finished navigation, page
 * settings are injected and the web view is revealed. Web messages are deserialized and sent
 * either to the derived class's DispatchRouteMessage or to the local JS handler. Downloads are
 * intercepted, fetched through the content loader, and written to a chosen or temporary file.
 * Dispose unhooks the handlers only after a successful initialization.
 */
using Browser.Shared;
using Browser.Shared.Js;
using Browser.Shared.Json;
using Common.Interfaces.Enums;
using Common.Interfaces.Interfaces;
using Config.Interfaces;
using Helper.Static.Common;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared.Support.WebView;
using Services.Shared.Interfaces;
using Services.Shared.Models;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TempFldOperator.Interfaces;

namespace Common.View.ViewModels
{
    /// <summary>
    /// Derived classes supply the settings, caption, start address and route dispatch. The base
    /// class owns the WebView2 lifecycle and all page communication.
    /// </summary>
    public abstract class CommonViewModel : INotifyPropertyChanged, IDisposable, IViewModelBehavior
    {
        #region private readonly

        private readonly ILogger<CommonViewModel> _logger;
        /// <summary>
        /// Stays null when no IServer is registered, and then ServiceAddress falls back to the
        /// virtual host name.
        /// </summary>
        private readonly IServerAddressesFeature? _addressesFeature;
        private readonly IWebAppConfig _webAppConfig;
        private readonly ITempFldOperator _tempFldOperator;
        private readonly Common.Interfaces.Interfaces.IWebViewStateService _stateInserter;

        #endregion

        #region private

        /// <summary>
        /// Created on the first OnInitialize and reused by later calls, so the executable and user
        /// folders are read only once.
        /// </summary>
        private CoreWebView2Environment? _environment;
        private Visibility _preLoaderVisibility;
        private Visibility _webViewVisibility;
        /// <summary>
        /// Becomes true on the first read of PreLoaderVisibility, after that read has taken its
        /// starting value from the settings.
        /// </summary>
        private bool _firstInit;
        private string _loadingText = null!;
        private Size? _windowSize;
        private WindowState? _windowState;
        private ResizeMode _resizeMode = ResizeMode.CanResize;
        private double _preLoaderWidth;
        private double _preLoaderHeight;
        /// <summary>
        /// Moves to Success or ProblemInit in OnInitialize and to NeedPreInit in Dispose. Dispose
        /// acts only while it is Success.
        /// </summary>
        private ViewState _viewState;
        private double? _width;
        private double? _height;

        #endregion

        #region Interface requirements

        protected abstract Task DispatchRouteMessage(string host, IRouteMessage message);
        public abstract ICommonSettings CommonSettings { get; }
        public abstract string WindowCaption { get; }
        public abstract string StartAddress { get; set; }
        /// <summary>
        /// Defaults to a completed task whose result is null.
        /// </summary>
        public Task<IHandlerResult> RedirectResult { get; set; } = Task.FromResult<IHandlerResult>(null!);
        /// <summary>
        /// Stays null until the view assigns it, which is why CloseWindow invokes it with ?. .
        /// </summary>
        public Action CloseWindowAction { get; set; } = null!;
        public abstract bool ThrowExceptionOnInitFail { get; }
        /// <summary>
        /// Only this class changes the state. Assigning it from outside always throws.
        /// </summary>
        public ViewState ViewState { get => _viewState; set => throw new NotSupportedException("set ViewState"); }

        #endregion

        #region protected

        /// <summary>
        /// GetService returns null for services that are not registered. The null-forgiving
        /// operator hides only the warning, so these services must be registered before any method
        /// uses them.
        /// </summary>
        protected CommonViewModel(
            IWebAppConfig webAppConfig,
            ILogger<CommonViewModel> logger, 
            IServiceProvider serviceProvider)
        {
            _webAppConfig = webAppConfig;
            _logger = logger;
            _tempFldOperator = serviceProvider.GetService<ITempFldOperator>()!;
            _stateInserter = serviceProvider.GetService<Common.Interfaces.Interfaces.IWebViewStateService>()!;
            ContentLoader = serviceProvider.GetService<IContentLoader>()!;
            // A missing server gives null here through ?. rather than an exception.
            _addressesFeature = serviceProvider.GetService<IServer>()?.Features.Get<IServerAddressesFeature>()!;
        }

        protected virtual IContentLoader ContentLoader { get; }

#pragma warning disable VSTHRD010
        protected string ServiceAddress => _addressesFeature?.Addresses.FirstOrDefault()
                                           ?? "http://" + CommonSettings.VirtualHostNameToFolderMappingParams.Item1;

        protected string WebRootAddress => ServiceAddress + "/index.html";
#pragma warning restore VSTHRD010

        #endregion

        #region public

        public string LoadingText
        {
            get => _loadingText;
            set
            {
                // Skips notification when the text has not changed, so bindings refresh only on
                // real changes.
                if (value == _loadingText) return;
                _loadingText = value;
                OnPropertyChanged();
            }
        }
        public double PreLoaderWidth
        {
            get => _preLoaderWidth;
            set
            {
                if (value.Equals(_preLoaderWidth)) return;
                _preLoaderWidth = value;
                OnPropertyChanged();
            }
        }
        public double PreLoaderHeight
        {
            get => _preLoaderHeight;
            set
            {
                if (value.Equals(_preLoaderHeight)) return;
                _preLoaderHeight = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Unlike the properties above, these four raise PropertyChanged on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        public double? WindowWidth { get => _width; set { _width = value; OnPropertyChanged(); } }
        public double? WindowHeight { get => _height; set { _height = value; OnPropertyChanged(); } }
        public ResizeMode ResizeMode { get => _resizeMode; set { _resizeMode = value; OnPropertyChanged(); } }
        public WindowState? WindowState { get => _windowState; set { _windowState = value; OnPropertyChanged(); } }

        public Visibility WebViewVisibility
        {
            get => _webViewVisibility;
            set
            {
                if (value == _webViewVisibility) return;
                _webViewVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility PreLoaderVisibility
        {
            get
            {
                // On the first read, visibility is derived from NeedLoadingAnimation. This read
                // raises no change notification.
                if (!_firstInit)
                {
                    _preLoaderVisibility = CommonSettings.NeedLoadingAnimation ? Visibility.Visible : Visibility.Hidden;
                    _firstInit = true;
                }
                return _preLoaderVisibility;
            }
            set
            {
                if (value == _preLoaderVisibility) return;
                _preLoaderVisibility = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The view must assign this before OnInitialize, which uses it without a null check.
        /// </summary>
        public WebView2 WebView { get; set; } = null!;
        public bool IsCloseEnable { get; set; }
        public string? Id { get; set; }
        public string? BoxName { get; set; }
        public string? ResultFileFolder { get; set; }

        #endregion

        #region events

        public event PropertyChangedEventHandler? PropertyChanged;

        #endregion

        #region Methods

        public void Dispose()
        {
            try
            {
                _logger.LogInformation($"Dispose:  _viewState = {_viewState}");
                // A view model whose initialization failed or never ran disposes nothing and keeps
                // its state.
                if (WebView == null || !WebView.IsInitialized || _viewState != ViewState.Success) return;
                WebView.KeyDown -= WebViewKeyDown;
                WebView.NavigationCompleted -= NavigationComplete;
                if (WebView.CoreWebView2 != null)
                {
                    WebView.CoreWebView2.NewWindowRequested -= CoreWebView2_NewWindowRequested;
                    WebView.CoreWebView2.DownloadStarting -= CoreWebView2_DownloadStarting;
                    WebView.CoreWebView2.WebMessageReceived -= WebMessageReceived;
                    WebView.CoreWebView2.ProcessFailed -= ProcessFailed;
                    // Detaches the console handlers while CoreWebView2 is still alive, before the
                    // control is disposed.
                    DisableDevToolLogging();
                }
                WebView?.Dispose();
                // Reset so that a new initialization is needed before this view model can be used
                // again.
                _viewState = ViewState.NeedPreInit;
            }
            catch (Exception)
            {
                // Errors during teardown are swallowed unless the derived class asks for them to
                // be rethrown.
                if (ThrowExceptionOnInitFail) 
                    throw;
            }
        }

        /// <summary>
        /// Переход на стартовую страницу
        /// </summary>
        public void NavigateToHome()
        {
            // CoreWebView2 exists only after OnInitialize has finished EnsureCoreWebView2Async.
            // Before that, the call only logs an error.
            if (WebView?.CoreWebView2 != null)
            {
                WebView.CoreWebView2.Navigate(StartAddress);
                return;
            }

            _logger.LogError($"WebView2 неинициализирован! Переход на {StartAddress} невозможен!");
        }

        /// <summary>
        /// Подготовка к закрытию
        /// </summary>
        public virtual void BeforeClosingAsync()
        {
        }

        /// <summary>
        /// Инициализация WebView2
        /// </summary>
        /// <returns></returns>
        public async Task OnInitialize()
        {
            // Every failure below ends in the outer catch, which records ProblemInit and rethrows
            // only when ThrowExceptionOnInitFail is set.
            try
            {
                // A second call after a successful initialization returns here. It attaches no
                // handlers and starts no new navigation.
                if (WebView.CoreWebView2 != null) return;
                if (CommonSettings.NeedLoadingAnimation)
                    ShowPreLoader();

                // пользовательский каталог
                string? userFolder = null;

                // The user data folder is passed only for local folders. A null value lets
                // WebView2 use its default user data location.
                if (!_webAppConfig.FoldersSettings.IsNetWorkFolder)
                {
                    userFolder = _webAppConfig.WebView2Settings.UserFolder;

                    _logger.LogInformation($"Пользовательский каталог для {StartAddress}: {userFolder}");
                }

                try
                {
                    if (_environment == null)
                    {
                        _environment = await CoreWebView2Environment
                            .CreateAsync(_webAppConfig.WebView2Settings.ExecutableFolder
                                , userFolder, new CoreWebView2EnvironmentOptions());
                    }
                }
                catch (Exception e)
                {
                    _logger.LogError(e, $"При создании environment WebView2 произошла ошибка: {e.Message}");
                    // Wraps the error with a short step name so the outer catch can record which
                    // step failed.
                    throw new Exception("создание environment WebView2", e);
                }

                try
                {
                    await WebView.EnsureCoreWebView2Async(_environment);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, $"При инициализацц environment WebView2 произошла ошибка: {e.Message}");
                    throw new Exception("инициализация environment WebView2", e);
                }

                // Handlers are attached only here, because CoreWebView2 is null until
                // EnsureCoreWebView2Async has completed.
                WebView.KeyDown += WebViewKeyDown;
                WebView.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
                WebView.CoreWebView2.DownloadStarting += CoreWebView2_DownloadStarting;
                WebView.CoreWebView2.WebMessageReceived += WebMessageReceived;

                // Item1 is the host name, Item2 the folder and Item3 the access kind. Item1 is
                // also the fallback host in ServiceAddress.
                if (CommonSettings.SetVirtualHostNameToFolderMapping)
                {
                    WebView.CoreWebView2.SetVirtualHostNameToFolderMapping(CommonSettings.VirtualHostNameToFolderMappingParams.Item1,
                        CommonSettings.VirtualHostNameToFolderMappingParams.Item2,
                        CommonSettings.VirtualHostNameToFolderMappingParams.Item3);
                }

                // Zoom follows the resize setting. The lines below turn off the browser's own
                // menus, password saving, swipe, pinch zoom, status bar and accelerator keys.
                WebView.CoreWebView2.Settings.IsZoomControlEnabled = CommonSettings.CanResize;
                WebView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                WebView.CoreWebView2.Settings.IsPasswordAutosaveEnabled = false;
                WebView.CoreWebView2.Settings.IsSwipeNavigationEnabled = false;
                WebView.CoreWebView2.Settings.IsPinchZoomEnabled = false;
                WebView.CoreWebView2.Settings.IsStatusBarEnabled = false;
                WebView.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                await EnableDevToolLogging();

                // это должно быть ниже WebView.CoreWebView2.Settings и EnableDevToolLogging (правда непонятно почему)
                WebView.NavigationCompleted += NavigationComplete;
                WebView.CoreWebView2.ProcessFailed += ProcessFailed;

                // The derived hook runs before the state becomes Success, so an exception from it
                // is recorded as ProblemInit.
                await AfterInitialize();

                _viewState = ViewState.Success;
                // The shared service keeps the first state it receives. Later view models update
                // only their own _viewState.
                if (!_stateInserter.IsStateSet)
                    _stateInserter.SetState(ViewState.Success);

                try
                {
                    _logger.LogTrace($"Навигация {StartAddress}");
                    // By this point the state is already Success. If navigation throws, _viewState
                    // becomes ProblemInit, but the shared service keeps Success if that was
                    // already set.
                    WebView.CoreWebView2.Navigate(StartAddress);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, $"При навигации WebView2 произошла ошибка: {e.Message}");
                    throw new Exception("навигация WebView2", e);
                }

            }
            catch (Exception e)
            {
                _logger.LogError(e, $"При инициализации WebView2 произошла ошибка: {e.Message}");
                _viewState = ViewState.ProblemInit;
                if (!_stateInserter.IsStateSet)
                    _stateInserter.SetState(ViewState.ProblemInit);
                // The error text is appended even when the shared state was set earlier, so errors
                // from several views accumulate.
                _stateInserter.AppendError(ExceptionHelper.GetAllInnerExceptionMessage(e));
                if (ThrowExceptionOnInitFail)
                    throw;
            }
        }
        #endregion

        #region Subscribers

        /// <summary>
        /// Runs only when logging is enabled. It attaches the handler to the two console-related
        /// DevTools events and then enables the Log and Runtime domains. Any failure is only
        /// logged, so initialization continues without console logging.
        /// </summary>
        private async Task EnableDevToolLogging()
        {
            if (!_webAppConfig.WebView2Settings.IsLoggingEnabled) return;

#pragma warning disable VSTHRD101 // Избегать неожиданного замыкания асинхронного владельца
            try
            {
                WebView.CoreWebView2.GetDevToolsProtocolEventReceiver("Log.entryAdded")
                    .DevToolsProtocolEventReceived += DevToolsConsoleMessage;

                WebView.CoreWebView2.GetDevToolsProtocolEventReceiver("Runtime.consoleAPICalled")
                    .DevToolsProtocolEventReceived += DevToolsConsoleMessage;

                await WebView.CoreWebView2.CallDevToolsProtocolMethodAsync("Log.enable", "{}");
                await WebView.CoreWebView2.CallDevToolsProtocolMethodAsync("Runtime.enable", "{}");
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Произошла ошибка при включении DevTools Logging: {e.Message}");
            }
#pragma warning restore VSTHRD101 // Избегать неожиданного замыкания асинхронного владельца
        }

        private void DisableDevToolLogging()
        {
            // Only detaches the handlers. The Log and Runtime domains stay enabled on the page.
            if (!_webAppConfig.WebView2Settings.IsLoggingEnabled) return;

            try
            {
                WebView.CoreWebView2.GetDevToolsProtocolEventReceiver("Log.entryAdded")
                    .DevToolsProtocolEventReceived -= DevToolsConsoleMessage;

                WebView.CoreWebView2.GetDevToolsProtocolEventReceiver("Runtime.consoleAPICalled")
                    .DevToolsProtocolEventReceived -= DevToolsConsoleMessage;
            }
            catch (Exception e)
            {
                _logger.LogError(e,$"Произошла ошибка при выключении DevTools Logging: {e.Message}");
            }
        }

        private void DevToolsConsoleMessage(object? sender, CoreWebView2DevToolsProtocolEventReceivedEventArgs args)
        {
            try
            {
                // Writes the raw JSON parameters of each console entry to the log at information
                // level.
                if (args?.ParameterObjectAsJson != null) 
                    _logger.LogInformation(args.ParameterObjectAsJson);
            }
            catch (Exception e)
            {
                _logger.LogError(e,$"Произошла ошибка при записи сообщения DevTools Logging: {e.Message}");
            }
        }

        private void ProcessFailed(object? sender, CoreWebView2ProcessFailedEventArgs args)
        {
            var jsonData = JsonSerializer.Serialize(args);
            var logMessage = $"ProcessFailed: {jsonData}";
            // Caps the text at 1000 characters, so a 1500-character message keeps its first 1000
            // and a 200-character one is left whole. Math.Min keeps Substring in range.
            logMessage = logMessage.Substring(0, Math.Min(logMessage.Length, 1000));

            _logger.LogError(logMessage);
            _stateInserter.AppendProcessFiledError(logMessage);
        }

        private void CoreWebView2_NewWindowRequested(object? sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            // Marking the request handled without supplying a new window suppresses every pop-up
            // the page tries to open.
            e.Handled = true;
        }

        /// <summary>
        /// Обработка скачиваний
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void CoreWebView2_DownloadStarting(object? sender, CoreWebView2DownloadStartingEventArgs e)
        {
            try
            {
                _logger.LogTrace($"Проверяем, что контент есть из ссылки [{e.DownloadOperation.Uri}]");

                // The WebView2 download is cancelled. The same URI is then fetched through
                // ContentLoader, using the file name WebView2 suggested as the content name.
                e.Handled = true;
                e.DownloadOperation.Cancel();

                var contentName = GetNormalFileName(e.ResultFilePath);

                var contentInfo = await ContentLoader.LoadContent(e.DownloadOperation.Uri, contentName);

                // The rest touches UI objects, so it runs on the WebView's dispatcher. Wrapped in
                // Action, the lambda is async void: awaiting BeginInvoke waits only until the
                // lambda's first await, and later errors reach only the inner catch.
                await WebView.Dispatcher.BeginInvoke(new Action(async () =>
                {
                  try
                  {
                    if (contentInfo.Exception != null)
                    {
                        _logger.LogError(contentInfo.Exception, contentInfo.Exception.Message);
                        // Serializing the message gives a quoted, escaped JS string literal, so
                        // quotes in the text cannot break the script.
                        await WebView.CoreWebView2.ExecuteScriptAsync($"referentError({JsonSerializer.Serialize(contentInfo.Exception.Message)});");
                        return;
                    }

                    if (!contentInfo.IsAvailable)
                    {
                        await WebView.CoreWebView2.ExecuteScriptAsync($"referentError('Контент не найден!');");
                        return;
                    }

                    _logger.LogTrace("Контент есть по ссылке!");

                    string savePathResult;

                    // The dialog proposes the loader's file name, or the link's file name when the
                    // loader returns none.
                    if (contentInfo.IsSaveDialog)
                    {
                        using var saveDialog = new System.Windows.Forms.SaveFileDialog
                        {
                            FileName = string.IsNullOrEmpty(contentInfo.Filename) ? contentName : contentInfo.Filename,
                            Title = "Сохранение файла"
                        };

                        var dialogResult = saveDialog.ShowDialog();

                        // A cancelled dialog or a blank name releases the stream and stops without
                        // writing anything.
                        if (dialogResult != System.Windows.Forms.DialogResult.OK || string.IsNullOrWhiteSpace(saveDialog.FileName))
                        {
                            _logger.LogInformation($"Действие по сохранения отменено пользователем. Результирующий путь [{saveDialog.FileName}] результат открытия [{dialogResult}]!");
                            contentInfo.ContentStream.Dispose();
                            return;
                        }

                        savePathResult = saveDialog.FileName;
                    }
                    else
                    {
                        // Files that skip the dialog get a random 32-hex-digit name in the session
                        // temp folder, so repeated downloads do not collide.
                        savePathResult = Path.Combine(_tempFldOperator.CurrentSessionTempFolder,
                            $"{Guid.NewGuid():N}.{Path.GetExtension(e.ResultFilePath)}");
                    }

                    // Rewinds a seekable stream so the copy starts at the first byte. A
                    // non-seekable stream is copied from its current position.
                    if (contentInfo.ContentStream.CanSeek)
                        contentInfo.ContentStream.Seek(0, SeekOrigin.Begin);

                    _logger.LogTrace($"Создаем файл {savePathResult} для записи");

                    // FileMode.Create overwrites a file that already exists at the chosen path.
                    using var resFileStream = new FileStream(savePathResult, FileMode.Create, FileAccess.ReadWrite);

                    contentInfo.ContentStream.CopyTo(resFileStream);
                    contentInfo.ContentStream.Dispose();

                    _logger.LogTrace($"Открываем файл {savePathResult} в приложении по умолчанию!");

                    // A file the user saved is only reported to the page. A temporary file is
                    // opened in its associated application.
                    if (contentInfo.IsSaveDialog)
                    {
                        await ShowClientFileSaveNotification(savePathResult);
                        return;
                    }

                    OpenWithDefaultProgram(savePathResult);
                  }
                  catch (Exception exception)
                  {
                      _logger.LogError(exception, $"Ошибка при сохранении контента из ссылки [{e.DownloadOperation.Uri}]");
                  }
                }));
            }
            catch (Exception exception)
            {
                // Catches failures in cancelling, naming or loading the content. Errors inside the
                // dispatched lambda are handled by its own catch.
                _logger.LogError(exception, $"Ошибка при скачивание контента из ссылки [{e.DownloadOperation.Uri}]");
            }
        }

        /// <summary>
        /// Уведомление клиента о сохранении файла
        /// </summary>
        /// <param name="path"></param>
        private async Task ShowClientFileSaveNotification(string path)
        {
            // URL-encoding keeps the path inside the single-quoted JS string. For example, "C:\a
            // b.txt" becomes "C%3a%5ca+b.txt". OpenExplorer decodes paths the page sends back with
            // the matching UrlDecode.
            var encodedPath = HttpUtility.UrlEncode(path);
            await WebView.CoreWebView2.ExecuteScriptAsync($"referentSaveFileNotify('{encodedPath}')");
        }

        private string GetNormalFileName(string originalFilePath)
        {
            // Keeps only the last path segment, so "D:\Downloads\report.pdf" gives "report.pdf".
            return Path.GetFileName(originalFilePath);
        }

        /// <summary>
        /// Сообщение от веб-страницы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void WebMessageReceived(object? sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // Invoke with an async lambda returns the lambda's task, and awaiting it makes the
            // handler wait for the whole dispatch.
            await Dispatcher.CurrentDispatcher.Invoke(async () =>
            {
                // Starts empty so the catch can log whatever text had been read before the
                // failure.
                string webMessage = "";
                try
                {
                    webMessage = e.TryGetWebMessageAsString();

                    // The text is parsed once for its message type and again as the concrete
                    // message type chosen below.
                    var message = webMessage.To<BrowserMessage>();

                    _logger.LogTrace($"Десериализовали входящее сообщение, тип: {message.MessageType}");

                    switch (message.MessageType)
                    {
                        case MessageType.Route:

                            var routeMessage = webMessage.To<RouteMessage>();
                            // e.Source is the URI of the document that sent the message, and it is
                            // passed as the host.
                            await DispatchRouteMessage(e.Source, routeMessage);
                            break;

                        case MessageType.Js:

                            var jsMessage = webMessage.To<JsMessage>();
                            await DispatchJsMessage(jsMessage);
                            break;
                        default:
                            // Unknown types end in the catch below, so they are logged and not
                            // propagated.
                            throw new Exception($"Не известный тип сообщения {webMessage}");
                    }
                }
                catch (Exception exception)
                {
                    _logger.LogError(exception, $"Ошибка при обработке сообщения [{webMessage}]");
                }
            });
        }

        /// <summary>
        /// Обработка JS сообщений
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private Task DispatchJsMessage(Browser.Shared.Js.Interfaces.IJsMessage message)
        {
            // Works synchronously and always returns a completed task. OpenExplorer is the only
            // supported type, and every error is logged here.
            try
            {
                _logger.LogTrace($"Десериализовали входящее Js сообщение: MessageType={message.Type}, Data={message.Data}");

                if (message.Type == JsType.OpenExplorer)
                {
                    // Data is assumed to be present for this message type.
                    OpenExplorer(message.Data!);
                }
                else
                {
                    throw new Exception($"Не известный тип Js сообщения {message}");
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при десериализации Js сообщения [{message}]");
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Открываем каталог
        /// </summary>
        /// <param name="path"></param>
        private void OpenExplorer(string path)
        {
            // The page sends URL-encoded paths, the same form ShowClientFileSaveNotification
            // produces.
            var resultPath = HttpUtility.UrlDecode(path);

            _logger.LogTrace($"Открываем директорию {resultPath}");

            // Quotes are stripped so the path stays one quoted argument. "C:\docs\a.txt" runs
            // explorer.exe /select,"C:\docs\a.txt", which opens the folder with the file selected.
            var process = new Process
            {
                StartInfo = new ProcessStartInfo("explorer.exe", "/select,\"" + resultPath.Replace("\"", string.Empty) + "\"")
                {
                    UseShellExecute = true
                }
            };

            var result = process.Start();

            _logger.LogTrace($"Открытие директории вернуло результат {result}");
        }

        #endregion

        #region Events methods

        /// <summary>
        /// Passes the box and organisation to the page as one JSON object, such as box "Main" and
        /// org "Org1" in referentChangeBoxSettings. A script failure, including an uninitialized
        /// WebView, is only logged.
        /// </summary>
        public async Task SelectBoxName(string boxName, string orgName)
        {
            var dataParam = new { box = boxName, org = orgName };

            var jsonData = MessageJson.Serialize(dataParam);

            var js = $"referentChangeBoxSettings({jsonData});";

            try
            {
                await WebView.CoreWebView2.ExecuteScriptAsync(js);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"Ошибка при установке данных ящика: {jsonData}");
            }
        }

        /// <summary>
        /// Событие выполнения навигации
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void NavigationComplete(object? sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Runs after every completed navigation, including failed ones. Settings are injected
            // into each new document before the view is revealed.
            await InjectSettings();

            if (IsWebViewHidden()) ShowWebView();
        }

        private async Task InjectSettings()
        {
            // Always null, so the page receives a data field that is null.
            object? data = null;

            var settings = new
            {
                serviceUrl = ServiceAddress,
                isReferentMode = true,
                needResizing = true,
                data
            };

            try
            {
                // A new document starts without earlier listeners, so the right-click blocker is
                // added again after every navigation.
                await WebView.CoreWebView2.ExecuteScriptAsync("window.addEventListener('contextmenu', window => {window.preventDefault();});");
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"Ошибка при отключении контекстного меню: {exception.Message}", exception);
            }

            try
            {
                var jsonSettings = settings.Serialize();
                // setReferentSettings must exist in the loaded page. If it does not, the script
                // error is only logged.
                await WebView.CoreWebView2.ExecuteScriptAsync($"setReferentSettings({jsonSettings})");
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"Ошибка при установке веб настроек: {exception.Message}", exception);
            }
        }

        /// <summary>
        /// Событие после инициализации
        /// </summary>
        protected virtual Task AfterInitialize() => Task.CompletedTask;

        #endregion

        #region Window methods

        protected void SetLoadingText(string text)
        {
            // Goes through the property so bindings are notified.
            LoadingText = text;
        }

        protected void CloseWindow()
        {
            _logger.LogInformation("Вызов CloseWindowAction?.Invoke()");
            // Does nothing when the view has not assigned CloseWindowAction.
            CloseWindowAction?.Invoke();
        }

        #endregion

        protected virtual void WebViewKeyDown(object? sender, KeyEventArgs e)
        {
            // Reads the live keyboard state rather than e.Key, and only the left Alt and left
            // Shift count. Alt+Shift+F5 reloads the start address, and Alt+Shift+T opens DevTools
            // only when NeedDevTools is set.
            if (Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.F5))
                WebView?.CoreWebView2?.Navigate(StartAddress);
            if (Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.T) &&
                CommonSettings.NeedDevTools)
                WebView?.CoreWebView2?.OpenDevToolsWindow();
        }

        /// <summary>
        /// Отправить сообщение в браузер
        /// </summary>
        /// <param name="result"></param>
        protected virtual void SendClient(IHandlerResult result)
        {
            // The page receives the serialized result as a message event on window.chrome.webview.
            // CoreWebView2 must already be initialized.
            var jsonData = MessageJson.Serialize(result);
            WebView.CoreWebView2.PostWebMessageAsJson(jsonData);
        }

        #region Visibility control

        /// <summary>
        /// Показать прелоадер
        /// </summary>
        protected void ShowPreLoader()
        {
            // NaN preloader sizes let WPF size it automatically. The web view is hidden, and the
            // window dimensions become 0, which IsWebViewHidden reads as hidden.
            PreLoaderVisibility = Visibility.Visible;
            PreLoaderWidth = double.NaN;
            PreLoaderHeight = double.NaN;
            WebViewVisibility = Visibility.Hidden;
            WindowHeight = 0;
            WindowWidth = 0;
        }

        /// <summary>
        /// Показать WebView
        /// </summary>
        public void ShowWebView()
        {
            // Reverses ShowPreLoader. Window dimensions go back to NaN, so IsWebViewHidden becomes
            // false.
            PreLoaderVisibility = Visibility.Hidden;
            PreLoaderWidth = 0d;
            PreLoaderHeight = 0d;
            WebViewVisibility = Visibility.Visible;
            WindowHeight = double.NaN;
            WindowWidth = double.NaN;
        }

        private bool IsWebViewHidden()
        {
            // After ShowPreLoader (0, 0) this returns true, and after ShowWebView (NaN, NaN) it
            // returns false. While both are still null, it returns false, so NavigationComplete
            // does not call ShowWebView when the preloader never ran.
            return WindowHeight != null && WindowWidth != null && (!double.IsNaN(WindowHeight.Value) || !double.IsNaN(WindowWidth.Value));
        }

        #endregion

        /// <summary>
        /// CallerMemberName fills in the name of the property whose setter made the call.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null) => 
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #region Private

        /// <summary>
        /// With UseShellExecute, the shell opens the file in the application associated with its
        /// extension.
        /// </summary>
        private static void OpenWithDefaultProgram(string path)
        {
            var process = new Process
            {
                StartInfo = new ProcessStartInfo(path)
                {
                    UseShellExecute = true
                }
            };
            process.Start();
        }

        /// <summary>
        /// Deletes the folder and all its contents, then creates it empty. If the delete fails, the
        /// error is logged and the folder is not recreated.
        /// </summary>
        private void PrepareUserFolder(string folder)
        {
            if (Directory.Exists(folder))
            {
                try { Directory.Delete(folder, true); }
                catch (Exception e)
                {
                    _logger.LogError(e
                        , $"При удалении папки \"{folder}\" произошла ошибка: {e.Message}");
                    return;
                }
            }
            Directory.CreateDirectory(folder);
        }

        #endregion

        /// <summary>
        /// Only derived classes can set this.
        /// </summary>
        public bool IsSupportClientSizeChange { get; protected set; }
    }
}
