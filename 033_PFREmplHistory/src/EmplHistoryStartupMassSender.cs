/*
 * Shows the mass-send window as a modal dialog owned by a native window handle. The window is
 * bound to a new ProgressBarEdit instead of a model built from the parameters, and the parameters
 * are not read.
 */
using System.Windows.Interop;
using PFR_EmplHistoryInterfaces;
using PFR_EmplHistoryView.ViewModel.Window;

namespace PFR_EmplHistory
{
    using PFR_EmplHistoryView.MassSend.View;
    using PFR_EmplHistoryView.MassSend.View.ControllItems;

    public class EmplHistoryStartupMassSender
    {
        private readonly System.IntPtr _owner;

        public EmplHistoryStartupMassSender(System.IntPtr owner)
        {
            _owner = owner;
        }

        public void ShowWindowLikeDialog(IStartupParametrsMass startupsParametrs)
        {
            ProgressBarEdit vm = new ProgressBarEdit();
            var win = new MainWindowMass
            {
                DataContext = vm,
                ResizeMode = System.Windows.ResizeMode.CanResize
            };


            // Setting Owner keeps the dialog tied to the native window, and ShowDialog blocks
            // until the user closes it.
            WindowInteropHelper winHelper = new WindowInteropHelper(win) { Owner = _owner };
            win.ShowDialog();

            win.Close();
        }
    }
}
