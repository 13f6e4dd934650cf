using System;
using System.Threading.Tasks;
using System.Windows;
using Common.View.ViewModels;
using Microsoft.Extensions.Logging;
using Router.Interfaces.Results;

namespace Common.ViewMain
{
    /// <summary>
    /// Окно с WebView2 для модели представления из DataContext.
    /// </summary>
    public partial class WebView2Window : Window
    {
        private readonly ILogger<WebView2Window> _logger;

        public WebView2Window(ILogger<WebView2Window> logger)
        {
            _logger = logger;
            InitializeComponent();
        }

        /// <summary>
        /// Shows the window modally: the view model gets the window's WebView2 and is initialized once the window is
        /// loaded; after the window closes, the view model is disposed and its RedirectResult is the result. An init
        /// failure closes the window and is thrown where the view model asks for it (ThrowExceptionOnInitFail).
        /// </summary>
        public async Task<IHandlerResult> Call()
        {
            var viewModel = (CommonViewModel)DataContext;
            Exception initError = null;
            viewModel.WebView = WebView;
            viewModel.CloseWindowAction = Close;
            Loaded += async (_, _) =>
            {
                try
                {
                    await viewModel.OnInitialize();
                }
                catch (Exception e)
                {
                    _logger?.LogError(e, $"Окно [{viewModel.WindowCaption}] не открыто: {e.Message}");
                    initError = e;
                    Close();
                }
            };
            Closing += (_, _) => viewModel.BeforeClosingAsync();

            ShowDialog();
            viewModel.Dispose();

            if (initError != null)
                throw initError;

            return await viewModel.RedirectResult;
        }
    }
}
