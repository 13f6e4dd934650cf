/*
 * Window-hosted counterpart of the SocFund page view model. It uses the same caption, loading text
 * and computed socfund start address. It also hands an IHandlerResultFactory to the window base
 * class and turns on throwing when initialization fails.
 */
using Common.View.ViewModels.Generics;
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Microsoft.Extensions.Logging;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared.Models;
using System;
using Microsoft.Web.WebView2.Core;
using Services.Shared.Interfaces;
using ZalneTro.Abstractions.Abstract;
using System.Web;
using Fss.Exceptions;

namespace SocFund.View
{
    public class SocFundCommonViewModelWindow : WindowCommonViewModel<SocFundDocFlow>
    {
        
        /// <summary>
        /// True here, whereas the page variant uses false, so this window sets the flag that makes
        /// initialization failures throw.
        /// </summary>
        public override bool ThrowExceptionOnInitFail { get; } = true;

        public SocFundCommonViewModelWindow(IWebAppConfig webAppConfig, ILogger<SocFundCommonViewModelWindow> logger, 
            IRouter router, IServiceProvider serviceProvider, IHandlerResultFactory resultFactory) :
            base(webAppConfig, logger, router, serviceProvider, resultFactory)
        {
            SetLoadingText("Загрузка");
        }

        public override string WindowCaption => "СоцФонд";

        public override string StartAddress
        {
            // The start address is derived from WebRootAddress on every read. The setter throws,
            // so no caller can point the window elsewhere.
            get => WebRootAddress + "#/socfund";
            set => throw new NotSupportedException();
        }
    }
}
