/*
 * Sets up the window-hosted view model for CyrovelDocFlow. Its dependencies, including the handler
 * result factory, go to WindowCommonViewModel, and the constructor sets the loading text. It
 * shares the caption and route with the page variant, but sets ThrowExceptionOnInitFail to true.
 */
using System;
using Common.View.ViewModels;
using Common.View.ViewModels.Generics;
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Microsoft.Extensions.Logging;
using Router.Interfaces;

namespace Cyrovel.View
{
	public class CyrovelCommonViewModelWindow : WindowCommonViewModel<CyrovelDocFlow>
	{
		/// <inheritdoc />
		public override bool ThrowExceptionOnInitFail { get; } = true;

		/// <inheritdoc />
		public CyrovelCommonViewModelWindow(
			IWebAppConfig webAppConfig,
			ILogger<CyrovelCommonViewModelWindow> logger,
			IRouter router,
			IServiceProvider serviceProvider,
			IHandlerResultFactory resultFactory)
			: base(webAppConfig, logger, router, serviceProvider, resultFactory) { SetLoadingText("Загрузка"); }

		/// <inheritdoc />
		public override string WindowCaption => "Росстат";

		/// <inheritdoc />
		public override string StartAddress
		{
			// The getter rebuilds the address from WebRootAddress on each read, so it follows that
			// base value.
			get => WebRootAddress + "#/cyrovel";
			set => throw new NotSupportedException();
		}

		/// <inheritdoc />
		protected override CommonViewModel CreateViewModelForLocalRedirect()
			=> throw new NotImplementedException(nameof(CreateViewModelForLocalRedirect));
	}
}
