/*
 * Builds the PIN input user control and gives its view model a way to close the hosting window.
 */
using Config.Interfaces;
using System.Windows.Controls;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Impl.Config;


namespace Common.View.PinCodeInputWindow
{
    /// <summary>
    /// Interaction logic for PinCodeInputUC.xaml
    /// </summary>
    public partial class PinCodeInputUc
    {
        public PinCodeInputUc(RequestParams requestParams, IWebAppConfig webAppConfig)
        {
            InitializeComponent();
            var viewModel = new ViewModels.PinCodeInputViewModel(requestParams, webAppConfig);
            // The view model gets CloseWindow before becoming the DataContext. This only works
            // while the control sits inside a Window, because GetWindow looks up the host.
            viewModel.InitCloseAction(CloseWindow);

            DataContext = viewModel;
        }

        private void CloseWindow()
        {
            System.Windows.Window.GetWindow(this).Close();
        }
    }
}
