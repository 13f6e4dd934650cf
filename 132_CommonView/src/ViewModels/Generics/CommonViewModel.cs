/*
 * Adds to the shared view model a content loader typed for one document-flow entity. The loader is
 * resolved from the service provider when the view model is built.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Router.Interfaces;
using Router.Interfaces.Results;
using Microsoft.Extensions.Logging;
using Services.Shared.Interfaces.Generics;

namespace Common.View.ViewModels.Generics
{
    public abstract class CommonViewModel<TDocFlow> : Common.View.ViewModels.CommonViewModel
        where TDocFlow : Db.Interfaces.Entities.MainDb.DocFlows.DocFlowBase
    {
        private readonly IContentLoader<TDocFlow> _contentLoader;
        protected CommonViewModel(Config.Interfaces.IWebAppConfig webAppConfig, ILogger<CommonViewModel<TDocFlow>> logger, IServiceProvider serviceProvider)
            : base(webAppConfig, logger, serviceProvider)
        {
            // GetService returns null when no IContentLoader<TDocFlow> is registered. In that case
            // ContentLoader also yields null.
            _contentLoader = serviceProvider.GetService<IContentLoader<TDocFlow>>();
        }

        protected override IContentLoader<TDocFlow> ContentLoader
        {
            get
            {
                return _contentLoader;
            }
        }
    }
}
