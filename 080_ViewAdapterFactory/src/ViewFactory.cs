/*
 * Builds page adapters by asking the view model factory for a Page-category view model of the
 * requested type and wrapping it in a WebView2PageAdapter, for the four types listed in the
 * switch.
 */
using Microsoft.Extensions.Logging;
using System;
using View.Factory.Interfaces;

namespace View.Adapter.Factory
{
    public class ViewFactory : IViewFactory
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly IViewModelFactory _viewModelFactory;
        private readonly ILogger<ViewFactory> _logger;

        public ViewFactory(IServiceProvider serviceProvider, ILogger<ViewFactory> logger, IViewModelFactory viewModelFactory)
        {
            _serviceProvider = serviceProvider;
            _logger = logger;
            _viewModelFactory = viewModelFactory;
        }


        public Interfaces.IViewPageAdapter CreateWebViewPageAdapter(Common.View.Models.PageProperty pageProperty, Common.View.Models.ViewModelType viewModelType)
        {
            // The view model is created before the type is checked. With ViewModelFactory as
            // registered, any other type already throws here: CommonPoA gives
            // NotSupportedException and DocDraft gives NotImplementedException.
            var viewModel = _viewModelFactory.CreateViewModel(viewModelType, Common.View.Models.ViewModelCategory.Page);

            return viewModelType switch
            {
                Common.View.Models.ViewModelType.CommonRpn or
                Common.View.Models.ViewModelType.CommonCyrovel or
                Common.View.Models.ViewModelType.CommonFss or
                Common.View.Models.ViewModelType.CommonSocFund =>
                    new Adapters.WebView2PageAdapter(pageProperty, viewModel),
                _ =>
                    throw new NotSupportedException($"Не поддерживается создание WebView2PageAdapter для типа ViewModel {viewModelType}")
            };
        }
    }
}
