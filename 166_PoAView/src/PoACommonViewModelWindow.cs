/*
 * Drives the main window by loading the web app at the "#/poa" route. When the base class asks for
 * a view model for a local redirect, it builds a fresh EditPoAInTkViewModel.
 */
using Common.View.ViewModels;
using Config.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Router.Interfaces;
using System;

namespace PoA.View
{
    public class PoACommonViewModelWindow : WindowCommonViewModel
    {
        public override bool ThrowExceptionOnInitFail { get; } = true;

        public PoACommonViewModelWindow(IWebAppConfig webAppConfig, ILogger<PoACommonViewModelWindow> logger, IRouter router, IServiceProvider serviceProvider)
            : base(webAppConfig, logger, router, serviceProvider)
        {
            SetLoadingText("Загрузка");
        }

        public override string WindowCaption => "Доверенности";

        public override string StartAddress
        {
            get => WebRootAddress + "#/poa";
            // The start address is fixed, so any attempt to set it throws.
            set => throw new NotSupportedException();
        }

        protected override CommonViewModel CreateViewModelForLocalRedirect()
        {
            // ActivatorUtilities fills the constructor parameters from ServiceProvider, so the
            // child model does not need its own registration, and each call returns a new
            // instance.
            return ActivatorUtilities.CreateInstance<EditPoAInTkViewModel>(ServiceProvider);
        }
    }
}
