/*
 * Sets up the route-hosted view model for CyrovelDocFlow. The constructor passes its dependencies
 * to RouteCommonViewModel and sets the loading text. The overrides fix the caption and start
 * address, and ThrowExceptionOnInitFail stays false because it has no initializer.
 */
using System;
using Common.View.ViewModels.Generics;
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Microsoft.Extensions.Logging;
using Router.Interfaces;

namespace Cyrovel.View
{
	public class CyrovelCommonViewModelPage : RouteCommonViewModel<CyrovelDocFlow>
	{
		/// <inheritdoc />
		public CyrovelCommonViewModelPage(
			IWebAppConfig webAppConfig,
			ILogger<CyrovelCommonViewModelPage> logger,
			IRouter router,
			IServiceProvider serviceProvider)
			: base(webAppConfig, logger, router, serviceProvider) { SetLoadingText("Загрузка"); }

		/// <inheritdoc />
		public override string WindowCaption => "Росстат";

		/// <inheritdoc />
		public override string StartAddress
		{
			// The getter reads WebRootAddress again on each call and appends the "#/cyrovel" hash
			// route.
			get => WebRootAddress + "#/cyrovel";
			// StartAddress is read-only in effect, since any assignment throws.
			set => throw new NotSupportedException();
		}

		/// <inheritdoc />
		public override bool ThrowExceptionOnInitFail { get; }
	}
}
