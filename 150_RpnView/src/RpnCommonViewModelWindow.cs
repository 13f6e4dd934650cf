/*
 * Window-hosted counterpart of the page view model for RpnDocFlow documents, built on
 * WindowCommonViewModel, which also receives a handler result factory. It uses the same caption,
 * loading text and #/rpn start address, but asks the base class to throw when initialisation
 * fails.
 */
using Common.View.ViewModels;
using Common.View.ViewModels.Generics;
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Microsoft.Extensions.Logging;
using Router.Interfaces;
using System;

namespace Rpn.View
{
    public class RpnCommonViewModelWindow : WindowCommonViewModel<RpnDocFlow>
    {
        #region abstract and virtual

        public override bool ThrowExceptionOnInitFail { get; } = true;
        public override string WindowCaption { get; } = "Росприроднадзор";
        public override string StartAddress
        {
            get
            {
                return WebRootAddress + "#/rpn";
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion


        public RpnCommonViewModelWindow(IWebAppConfig webAppConfig, ILogger<RpnCommonViewModelWindow> logger, IRouter router, IServiceProvider serviceProvider, IHandlerResultFactory resultFactory) : base(webAppConfig, logger, router, serviceProvider, resultFactory)
        {
            SetLoadingText("Загрузка");
        }

        /// <summary>
        /// Creating a view model for a local redirect is not provided here; every call throws
        /// NotImplementedException carrying the method name.
        /// </summary>
        protected override CommonViewModel CreateViewModelForLocalRedirect()
        {
            throw new NotImplementedException(nameof(CreateViewModelForLocalRedirect));
        }
    }
}
