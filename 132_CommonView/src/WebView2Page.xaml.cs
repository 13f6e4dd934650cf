using System;
using System.Windows;
using Common.View.ViewModels;

namespace Common.View
{
    /// <summary>
    /// Страница с WebView2 для модели представления, которую хост встраивает в свое окно.
    /// </summary>
    public partial class WebView2Page : IDisposable
    {
        private readonly CommonViewModel _viewModel;

        public WebView2Page(CommonViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
            DataContext = viewModel;
            viewModel.WebView = WebView;
            Loaded += PageLoaded;
        }

        /// <summary>
        /// The view model rethrows an init failure only where it asks for that (ThrowExceptionOnInitFail).
        /// </summary>
        private async void PageLoaded(object sender, RoutedEventArgs e) => await _viewModel.OnInitialize();

        public void Dispose() => Loaded -= PageLoaded;
    }
}
