/*
 * Collects service registrations, configures NLog and returns an IAppProvider that builds the .NET
 * generic host lazily through CreateHost. Build first points the process at the module folder and
 * loads logging. It then hands the config and CreateHost to AppProvider, which calls CreateHost
 * when it first needs the host. CreateHost registers the core services plus every AddService
 * registration, builds the host, then initialises the crypto factory, the router and the Mk
 * service in that order. A failure in any of these steps is logged and rethrown as
 * InitializationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AspNetBackgroundService;
using Config;
using Config.Interfaces;
using Config.Interfaces.Parts;
using Helper.Static.Common;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using NLog;
using NLog.Layouts;
using Router.Interfaces;
using IxdeTro;
using WebModuleSystem.Interfaces;
using WebModuleSystem.Interfaces.Exceptions;

namespace WebModuleSystem
{
    public class AppBuilder : IAppBuilder
    {
        /// <summary>
        /// Registrations from AddService are kept as deferred actions and replayed on every host
        /// build, so a rebuilt host gets the same extra services.
        /// </summary>
        private readonly List<Action<IServiceCollection>> _serviceAction;

        private ILogger _logger;

        public AppBuilder()
        {
            
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _serviceAction = new List<Action<IServiceCollection>>();
        }
        public IAppBuilder AddService<TInterface, TImpl>() where TInterface : class where TImpl : class, TInterface
        {
            // This action runs after the core registrations in AddServices, so when TInterface is
            // resolved as a single service this singleton wins over an earlier registration of the
            // same interface.
            _serviceAction.Add((collection) =>
            {
                collection.AddSingleton<TInterface,TImpl>();
            });
            return this;
        }

        public IAppProvider Build(IWebAppConfig webAppConfig)
        {
            // The logger must exist before the log line and the catch below use it; InitLogger
            // also changes the process working directory.
            InitLogger(webAppConfig.FoldersSettings.StartUpFolder, webAppConfig.FoldersSettings.PathToRootRefDir);
            _logger.Info("Начинаем сборку приложения со следующими настройками [" + webAppConfig.TypeToString() + "]");
            try
            {
                // AppProvider's constructor only stores the delegate, so host build errors surface
                // later, from CreateHost, when the provider first needs the host.
                return new AppProvider(webAppConfig, CreateHost);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Ошибка при инициализации сервисов");
                throw new InitializationException("При инициализации сервисов произошла ошибка", e);
            }
        }

        /// <summary>
        /// AppProvider calls this again whenever it needs a new host, for example after StopAsync,
        /// so the init steps below repeat for each host.
        /// </summary>
        private IHost CreateHost(IWebAppConfig webAppConfig)
        {
            var hostBuilder = Host
                .CreateDefaultBuilder()
                .ConfigureServices(services =>
                {
                    AddServices(services, webAppConfig);
                })
                .AddAspNetService(webAppConfig)
                // A worker stopped on its own (StopConverter) or ended by an error leaves the host running, as on .NET 5.
                .ConfigureHostOptions(options => options.BackgroundServiceExceptionBehavior = BackgroundServiceExceptionBehavior.Ignore);
            try
            {
                // ConfigureServices runs inside Build, so the IIxdeTro instance is created
                // before Initialize below. Router and Mk are set up eagerly so their failures show
                // on first host access.
                var host = hostBuilder.Build();
                InitCrossCrypto();
                InitRouter(host.Services);
                InitMk(host.Services);
                return host;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Ошибка при инициализации сервисов");
                throw new InitializationException("При инициализации сервисов произошла ошибка", e);
            }
        }

        private IWebAppConfig FillConfig(IProductInfo productInfo, IFolderSettings folderSettings)
        {
            return new WebAppConfigBuilder(productInfo, folderSettings)
                .BuildWebAppConfig();
        }
        public IAppProvider Build(IProductInfo productInfo, IFolderSettings folderSettings)
        {
            // Builds a full IWebAppConfig from product info and folders through
            // WebAppConfigBuilder, then takes the same path as the other overload.
            return Build(FillConfig(productInfo, folderSettings));
        }

        private void InitMk(IServiceProvider serviceProvider)
        {
            // Blocks on the asynchronous Init so the host is returned only after it completes; its
            // exceptions reach the catch in CreateHost.
            serviceProvider.GetRequiredService<MK.Interface.IMk>().Init().GetAwaiter().GetResult();
        }

        private void AddServices(IServiceCollection services, IWebAppConfig webAppConfig)
        {
            // Core registrations go first, and the custom actions follow in the order AddService
            // was called.
            services.AddServices(webAppConfig);
            foreach (var action in _serviceAction)
            {
                action.Invoke(services);
            }
        }

        private void InitLogger(string webModulePath, string rootRefDir)
        {
            // Sets the working directory for the whole process, so relative paths used elsewhere
            // resolve against the module folder from here on.
            Environment.CurrentDirectory = webModulePath; //для корректной записи логоа
            // Loads NLog.config from the module folder; basedir is set on the loaded configuration
            // right after, so layouts that use it see the root directory.
            _logger = LogManager.LoadConfiguration(Path.Combine(webModulePath, "NLog.config")).GetCurrentClassLogger();
            //записываем корневую директорию
            LogManager.Configuration.Variables["basedir"] = (SimpleLayout) rootRefDir;
        }
        private void InitRouter(IServiceProvider serviceProvider)
        {
            try
            {
                var router = serviceProvider.GetRequiredService<IRouter>();
                // Router Build runs once per host, right after the host is built, so routing
                // errors make CreateHost fail.
                router.Build();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Ошибка при инициализации роутера");
                // The catch in CreateHost wraps this InitializationException a second time.
                throw new InitializationException("При инициализации роутера произошла ошибка", e);
            }
        }

        private void InitCrossCrypto()
        {
            IxdeTroFactory.Initialize(null);
        }
    }
}
