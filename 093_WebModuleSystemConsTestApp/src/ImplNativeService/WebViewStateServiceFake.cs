/*
 * Records the last view state passed to SetState and collects error messages, one per line, in a
 * StringBuilder created at construction.
 */
using Common.Interfaces.Enums;
using Common.Interfaces.Interfaces;
using System.Text;

namespace WebModuleSystem.Cons.TestApp.ImplNativeService
{
    public class WebViewStateServiceFake : IWebViewStateService
    {
        /// <summary>
        /// False until the first SetState call and never reset afterwards.
        /// </summary>
        public bool IsStateSet => _isStateSet;
        private bool _isStateSet;
        private ViewState _state;
        private StringBuilder _builder;

        public WebViewStateServiceFake()
        {
            _builder = new StringBuilder();
        }
        public void SetState(ViewState state)
        {
            _state = state;
            _isStateSet = true;
        }

        public void AppendError(string ex)
        {
            _builder.AppendLine(ex);
        }

        public void AppendProcessFiledError(string error)
        {
            _builder.AppendLine(error);
        }
    }
}
