/*
 * Configures a route-based page view model for RpnDocFlow documents. It sets a loading text, a
 * fixed window caption and a start address built from the web root, and tells the base class not
 * to throw when initialisation fails.
 */
using Common.View.ViewModels.Generics;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Microsoft.Extensions.Logging;
using Router.Interfaces;
using System;
using Config.Interfaces;

namespace Rpn.View
{
    public class RpnCommonViewModelPage : RouteCommonViewModel<RpnDocFlow>
    {
        public RpnCommonViewModelPage(IWebAppConfig webAppConfig, ILogger<RpnCommonViewModelPage> logger, IRouter router, IServiceProvider serviceProvider) : base(webAppConfig, logger, router, serviceProvider)
        {
            SetLoadingText("Загрузка");
        }

        #region abstract and virtual

        public override string WindowCaption { get; } = "Росприроднадзор";
        public override string StartAddress
        {
            get
            {
                return WebRootAddress + "#/rpn";
            }
            set
            {
                // The address is always derived as WebRootAddress followed by the fragment #/rpn,
                // so assigning it is rejected with NotSupportedException.
                throw new NotSupportedException();
            }
        }

        public override bool ThrowExceptionOnInitFail { get; } = false;

        #endregion
    }
}
