/*
 * Hosts a WebView2Page as a child Win32 window inside a parent handle given by the caller, so a
 * WPF page can sit in a non-WPF host. The constructor creates the host window and the page,
 * records the shared dispatcher and reference handle on first use, sizes the page, and only then
 * attaches it as root visual. The other members pass navigation, resize and filter calls to the
 * page or the view model.
 */
using Common.Interfaces.Enums;
using Common.View;
using Common.View.Models;
using Common.View.ViewModels;
using System;
using System.Windows;
using System.Windows.Interop;
using IxdeTro.Interface.Impl.Config;

namespace View.Adapter.Factory.Adapters
{
    /// <summary>
    /// Обертка над web страницей, использует адаптер WebView2
    /// </summary>
    public class WebView2PageAdapter : Interfaces.IViewPageAdapter, IDisposable
    {
        private readonly CommonViewModel _viewModel;
        private readonly WebView2Page _page;

        #region Приватные поля

        private readonly HwndSource _hwndSource;

        #endregion Приватные поля

        /// <summary>
        /// Создает страницу представления
        /// </summary>
        public WebView2PageAdapter(PageProperty pageProperty, CommonViewModel viewModel)
        {
            _viewModel = viewModel;
            // The child style ties this window to ParentWindow, so it moves and closes with the
            // parent; position and size come straight from pageProperty.
            var hwndSourceParameters = new HwndSourceParameters()
            {
                ParentWindow = pageProperty.ParentHandle,
                WindowStyle = (int)
                (WindowStyles.WS_CHILD | WindowStyles.WS_VISIBLE | WindowStyles.WS_MAXIMIZE),
                PositionX = pageProperty.PositionX,
                PositionY = pageProperty.PositionY,
                Width = pageProperty.Width,
                Height = pageProperty.Height
            };

            _hwndSource = new HwndSource(hwndSourceParameters);
            _page = new WebView2Page(viewModel);

            // Only the first adapter created fills these shared values; later adapters keep the
            // dispatcher and handle set by the first one.
            if (DispatcherAdapter.Dispatcher == null)
            {
                DispatcherAdapter.Dispatcher = _page.Dispatcher;
            }

            if (DispatcherAdapter.ReferentHandler == IntPtr.Zero)
            {
                DispatcherAdapter.ReferentHandler = pageProperty.ParentHandle;
            }

            // The page gets its explicit size before SizeToContent is set and before it becomes
            // RootVisual, so the host window takes that width and height.
            OnResize(pageProperty.Width, pageProperty.Height);

            _hwndSource.SizeToContent = SizeToContent.WidthAndHeight;

            _hwndSource.RootVisual = _page;
        }

        public IntPtr Handle => _hwndSource?.Handle ?? IntPtr.Zero;

        ///<inheritdoc/>
        public ViewState ViewState => _viewModel.ViewState;

        ///<inheritdoc/>
        public void Kill()
        {
            Dispose();
        }

        ///<inheritdoc/>
        public void NavigateToHomePage()
        {
            _viewModel?.NavigateToHome();
        }

        ///<inheritdoc/>
        public void OnResize(int width, int height)
        {
            if (_page != null)
            {
                _page.Width = width;
                _page.Height = height;
            }
        }

        /// <inheritdoc/>
        public async void SetFilterBoxname(string boxName, string orgName)
        {
            if (_viewModel != null)
            {
                await _viewModel.SelectBoxName(boxName, orgName);
            }
        }

        /// <summary>
        /// Kill calls this. The view model passed to the constructor is disposed here too, so the
        /// adapter owns it.
        /// </summary>
        public void Dispose()
        {
            _page?.Dispose();
            _hwndSource?.Dispose();
            _viewModel?.Dispose();
        }
    }
}
