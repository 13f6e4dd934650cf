/*
 * Picks the PIN dialog's height from the number of tries left and creates the user control that
 * shows the PIN input.
 */
using Config.Interfaces;
using IxdeTro.Interface.Base;

namespace Common.View.PinCodeInputWindow.ViewModels
{
    internal class PinCodeInputWindowViewModel
    {
        public int WindowHeight { get; set; } = 282;

        public PinCodeInputUc CurrentUserControl { get; set; }
        
        
        public PinCodeInputWindowViewModel(RequestParams requestParams, IWebAppConfig webAppConfig)
        {
            // Zero tries left gives 242, one gives 316, and any other count keeps the default of
            // 282.
            WindowHeight = requestParams.InputTryLeft switch
            {
                0 => 242,
                1 => 316,
                _ => WindowHeight
            };

            CurrentUserControl = new PinCodeInputUc(requestParams, webAppConfig);
        }
    }
}
