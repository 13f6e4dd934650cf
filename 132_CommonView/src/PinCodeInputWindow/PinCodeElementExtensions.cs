using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Common.View.PinCodeInputWindow.ViewModels;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Impl.Config;

namespace Common.View.PinCodeInputWindow
{
    internal static class PinCodeElementExtensions
    {
        /// <summary>
        /// Shows the PIN prompt (the user control that holds the element) in a modal window over the host's window
        /// and gives back its view model's result once the window closes: the entered PIN after confirmation
        /// (Enter), else the empty result.
        /// </summary>
        public static RequestResult RequestResultViewModel(this PasswordBox pinCodeElement)
        {
            var viewModel = (PinCodeInputViewModel)pinCodeElement.DataContext;
            pinCodeElement.PasswordChanged += (_, _) => viewModel.PinCodeText = pinCodeElement.Password;
            pinCodeElement.KeyDown += (_, e) =>
            {
                if (e.Key == Key.Enter && viewModel.ConfirmPinCode.CanExecute(null))
                    viewModel.ConfirmPinCode.Execute(null);
            };

            var window = new Window
            {
                Title = viewModel.MainPinCodeInfo,
                Content = pinCodeElement.Parent,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            new WindowInteropHelper(window).Owner = DispatcherAdapter.ReferentHandler;
            window.ShowDialog();

            return viewModel.RequestResult;
        }
    }
}
