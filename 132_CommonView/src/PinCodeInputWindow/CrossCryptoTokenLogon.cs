/*
 * Shows a PIN entry prompt when crypto-token logon asks for a PIN. The caller gets the
 * OnPinCodeRequest delegate and invokes it from any thread. It builds a PinCodeInputUc on the UI
 * dispatcher and returns that control's result.
 */
using Config.Interfaces;
using System;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Impl.Config;

namespace Common.View.PinCodeInputWindow
{
    public class CrossCryptoTokenLogon : ICrossCryptoTokenLogon
    {
        private readonly IWebAppConfig _webAppConfig;
        public CrossCryptoTokenLogon(IWebAppConfig webAppConfig)
        {
            _webAppConfig = webAppConfig;
        }

        /// <summary>
        /// Returns a delegate bound to OnRequestPin, so the caller can hold and invoke it without
        /// referencing this class.
        /// </summary>
        public Func<RequestParams, RequestResult> OnPinCodeRequest => OnRequestPin;

        /// <summary>
        /// Запрос PIN у пользователя
        /// </summary>
        /// <param name="tokenParams"></param>
        /// <returns></returns>
        private RequestResult OnRequestPin(RequestParams tokenParams)
        {
            RequestResult res = null;
            if (DispatcherAdapter.Dispatcher == null)
                throw new Exception("Не назначен диспетчер!");

            // Dispatcher.Invoke is synchronous, so the requesting thread blocks until the control
            // returns its result. res is filled inside the lambda and read only after Invoke
            // returns.
            DispatcherAdapter.Dispatcher.Invoke(() =>
            {
                var uc = new PinCodeInputUc(tokenParams, _webAppConfig);
                res = uc.PinCodeElement.RequestResultViewModel();
            }, System.Windows.Threading.DispatcherPriority.Normal);

            return res;
        }
    }
}
