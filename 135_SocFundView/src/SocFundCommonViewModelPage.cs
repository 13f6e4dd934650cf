/*
 * Configures a page-hosted view model for the SocFund document flow. It fixes the caption and the
 * loading text, and derives its start address from the web root plus the socfund client route.
 * Unlike the window variant below, it sets the flag that makes initialization failures throw to
 * false.
 */
using System;
using Common.View.ViewModels.Generics;
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Microsoft.Extensions.Logging;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared.Models;

namespace SocFund.View
{
    public class SocFundCommonViewModelPage : RouteCommonViewModel<SocFundDocFlow>
    {
        public SocFundCommonViewModelPage(IWebAppConfig webAppConfig, ILogger<SocFundCommonViewModelPage> logger, IRouter router, IServiceProvider serviceProvider) :
            base(webAppConfig, logger, router, serviceProvider)
        {
            SetLoadingText("Загрузка");
        }

        public override string WindowCaption => "СоцФонд";

        public override string StartAddress
        {
            get => WebRootAddress + "#/socfund";
            // The start address is always computed from WebRootAddress, so assigning it throws
            // NotSupportedException instead of silently ignoring the value.
            set => throw new NotSupportedException();
        }

        public override bool ThrowExceptionOnInitFail { get; } = false;
    }
}
