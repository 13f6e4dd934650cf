/*
 * Registers the test app's in-process implementations of five service interfaces on an app
 * builder, so Program can build and start a provider without the native services.
 */
using Common.Interfaces.Interfaces;
using DocumentSenderService.Interfaces;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using MK.Interface;
using SendToDepartmentService.Interfaces;
using WebModuleSystem.Interfaces;

namespace WebModuleSystem.Cons.TestApp.ImplNativeService
{
    public static class Di
    {
        /// <summary>
        /// Returns the same builder it was given, so the call chains straight off new AppBuilder()
        /// and Build can follow.
        /// </summary>
        public static IAppBuilder InitFake(this IAppBuilder builder)
        {
            builder.AddService<IMkProvider, NativeMkFake>()
                .AddService<ISendToDepartmentService, SendToDepartmentServiceFake>()
                .AddService<IDocumentSenderService, DocumentSenderServiceFake>()
                .AddService<IWebViewStateService, WebViewStateServiceFake>()
                .AddService<ICertificateChooseService, CertificateChooseServiceFake>();

            return builder;
        }
    }
}
