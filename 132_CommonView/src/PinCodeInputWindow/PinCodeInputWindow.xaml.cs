/*
 * Defines a borderless-style PIN window that can be dragged by mouse. Its RequestResult is read
 * from the view model of the user control currently shown.
 */
using Common.View.PinCodeInputWindow.ViewModels;
using Config.Interfaces;
using System;
using System.Windows;
using System.Windows.Input;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Impl.Config;


namespace Common.View.PinCodeInputWindow
{
    /// <summary>
    /// Interaction logic for PinCodeInputWindow.xaml
    /// </summary>
    /// <inheritdoc cref="Window" />
    public partial class PinCodeInputWindow : Window
    {
        public PinCodeInputWindow(RequestParams requestParams, IWebAppConfig webAppConfig)
        {
            // The DataContext is set before InitializeComponent, so the XAML bindings already find
            // the view model when the window's elements are built.
            DataContext = new PinCodeInputWindowViewModel(requestParams, webAppConfig);
            InitializeComponent();
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //Перемещение окна за заголовок
            try
            {
                // DragMove throws if the left button is no longer pressed when it runs. That
                // exception is swallowed, so a quick click simply does nothing.
                DragMove();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Walks window view model, then CurrentUserControl, then that control's DataContext. This
        /// assumes CurrentUserControl is a FrameworkElement bound to a PinCodeInputViewModel.
        /// </summary>
        public RequestResult RequestResult
        {
            get
            {
                var windowModel = DataContext as PinCodeInputWindowViewModel;
                var userControl = (FrameworkElement) windowModel.CurrentUserControl;
                var userControlModel = userControl.DataContext as PinCodeInputViewModel;
                return userControlModel.RequestResult;
            }
        }
    }
}
