/*
 * Small fixed-size FSS requirement window bound to the "#/fss/requirement" route. The page can
 * resize it and change its state through a WindowData redirect, which is acknowledged with a 200
 * router result. The window closes after base handling whenever the result it passed on is a
 * terminate result.
 */
using System;
using System.Threading.Tasks;
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Microsoft.Extensions.Logging;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared.Results;
using Common.View.ViewModels.Generics;

namespace Fss.View
{
    public class RequirementsCommonViewModelWindow : WindowCommonViewModel<FssDocFlow>
    {
        public RequirementsCommonViewModelWindow(IWebAppConfig webAppConfig, ILogger<RequirementsCommonViewModelWindow> logger, IRouter router, IServiceProvider serviceProvider, IHandlerResultFactory resultFactory) : base(webAppConfig, logger, router, serviceProvider, resultFactory)
        {
            _logger = logger;
            SetLoadingText("Загрузка");
            // Задаем окнам исходные размеры и прочие состояния
            WindowState = System.Windows.WindowState.Normal;
            // The initial client size is 496 by 250 and resizing by the user is disabled. Only the
            // page can change the size later, through WindowData.
            WindowHeight = 250;
            WindowWidth = 496;
            ResizeMode = System.Windows.ResizeMode.NoResize;
            IsSupportClientSizeChange = true;
        }

        private readonly ILogger<RequirementsCommonViewModelWindow> _logger;

        public override bool ThrowExceptionOnInitFail { get; } = true;

        public override string WindowCaption => "Запрос справки о расчётах в ФСС";

        public override string StartAddress { get => WebRootAddress + "#/fss/requirement"; set => throw new NotSupportedException(); }

        protected override async Task HandlerResult(IRouteMessage message, IHandlerResult result)
        {
            if (result is IHandlerRedirectResult redirectResult)
            {
                if (redirectResult.Result is Router.Shared.Models.WindowData windowData)
                {
                    // Size and state are applied independently; a missing size or a null state
                    // leaves the current value as it is.
                    if (windowData.WindowSize is not null)
                    {

                        WindowHeight = windowData.WindowSize.Height;
                        WindowWidth = windowData.WindowSize.Width;

                    }

                    var state = windowData.WindowState;
                    // The nullable state is cast directly to WindowState, so the page must send
                    // values that match that enum's numbering.
                    WindowState = state.HasValue? (System.Windows.WindowState)state.GetValueOrDefault(): this.WindowState;
                }

                // Every redirect is acknowledged with 200, including those that carry no
                // WindowData.
                result = new RouterResult(200, message.RequestId);
            }


            await base.HandlerResult(message, result);

            // The check runs on the result actually passed to the base handler, so it runs after
            // base handling and sees the replacement for redirects.
            if (result is IHandlerTerminateResult)
            {
                CloseWindow();
            }
        }
    }
}
