/*
 * Registers the application and its document-flow builders as singletons, then resolves the
 * application back out of the same collection. Build chains the calls so that the IDocFlowBuilder
 * the Application constructor needs is registered before Resolve runs.
 */
using System.Reflection;
using Common.Interfaces;
using DepInj.Interfaces;
using DocFlowBuilder.Interfaces;

namespace DocFlowBuilder.Service {
    public static class AppBuilder {
        public static IManagedApp Build(IServiceCollection services) {
            return services
                .AddSingleton<IManagedApp, Application>(Name)
                .AddDepDocFlowInfoBUilder()
                .Resolve<IManagedApp>(Name);
        }

        public static IServiceCollection AddDepDocFlowInfoBUilder(this IServiceCollection collection) {
            
            return collection
                .AddSingleton<IDocFlowBuilder, global::DocFlowBuilder.DocFlowBuilder>()
                .AddSingleton<IDocFlowDepBuilder, FssDocFlowBuilder>();
        }

        /// <summary>
        /// The executing assembly's simple name serves as the key for both registering and
        /// resolving the application, so the two calls always agree.
        /// </summary>
        public static string Name { get; } = Assembly.GetExecutingAssembly().GetName().Name;
    }
}
