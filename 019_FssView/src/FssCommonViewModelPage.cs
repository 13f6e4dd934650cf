/*
 * Window-less page view model for the FSS section. It is bound to the "#/fss" route under the web
 * root and sets its loading text on construction. Its start address cannot be reassigned.
 */
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Microsoft.Extensions.Logging;
using Router.Interfaces;
using System;
using Common.View.ViewModels.Generics;

namespace Fss.View
{
    public class FssCommonViewModelPage : RouteCommonViewModel<FssDocFlow>
    {
        public FssCommonViewModelPage(IWebAppConfig webAppConfig, ILogger<FssCommonViewModelPage> logger, IRouter router, IServiceProvider serviceProvider) : base(webAppConfig, logger, router, serviceProvider)
        {
            SetLoadingText("Загрузка"); 
        }



        public override string WindowCaption => "ФСС";

        public override string StartAddress { get => WebRootAddress + "#/fss"; set => throw new NotSupportedException();}

        /// <summary>
        /// Get-only with no initializer, so it is always false and initialisation failures are not
        /// rethrown.
        /// </summary>
        public override bool ThrowExceptionOnInitFail { get; }

        
    }
}
