using System;
using System.Linq;
using Config.Interfaces;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace AspNetBackgroundService
{
    /// <summary>
    /// HTTP service of the web module: Kestrel on localhost at AspNetServiceSettings.Port inside the module's host,
    /// serving the MVC controllers of the loaded parts (such as the download controllers the page's links point
    /// at) with the module's services.
    /// </summary>
    public static class Di
    {
        /// <summary>
        /// Adds nothing when the service is not enabled.
        /// </summary>
        public static IHostBuilder AddAspNetService(this IHostBuilder hostBuilder, IWebAppConfig webAppConfig)
        {
            var settings = webAppConfig.AspNetServiceSettings;
            if (settings == null || !settings.IsServiceEnabled)
            {
                return hostBuilder;
            }

            return hostBuilder.ConfigureWebHost(webHost => webHost
                .UseKestrel(options => options.ListenLocalhost(settings.Port))
                .ConfigureServices(services => services.AddControllers().ConfigureApplicationPartManager(AddLoadedControllers))
                .Configure(app => app.UseRouting().UseEndpoints(endpoints => endpoints.MapControllers())));
        }

        /// <summary>
        /// The parts are loaded by the module's registrations before the host builds its services, so every loaded
        /// assembly that holds a controller joins once.
        /// </summary>
        private static void AddLoadedControllers(ApplicationPartManager manager)
        {
            var known = manager.ApplicationParts.OfType<AssemblyPart>().Select(q => q.Assembly).ToList();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()
                         .Where(q => !q.IsDynamic && !known.Contains(q))
                         .Where(q => LoadableTypes(q).Any(t => t.IsClass && !t.IsAbstract && typeof(ControllerBase).IsAssignableFrom(t))))
            {
                manager.ApplicationParts.Add(new AssemblyPart(assembly));
            }
        }

        /// <summary>
        /// Where some types of an assembly use a framework that this machine lacks (the WPF views off Windows), the others.
        /// </summary>
        private static Type[] LoadableTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
