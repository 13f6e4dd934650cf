/*
 * Wraps a generic host that is built lazily: the first call that needs it runs the build delegate.
 * StopAsync disposes the host, so a later call builds a fresh one. Service lookups, Start and
 * StartAsync all go through GetHost, while StartConverter and StopConverter drive two hosted
 * converter workers directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BackgroundService;
using Config.Interfaces;
using EdoConverter.BackgroundService;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using IxdeTro.Interface.Base;
using WebModuleSystem.Interfaces;

namespace WebModuleSystem
{
    public class AppProvider : IAppProvider
    {
        private IHost _host;
        private readonly Func<IWebAppConfig, IHost> _build;
        private readonly IWebAppConfig _webAppConfig;

        public AppProvider(IWebAppConfig webAppConfig,Func<IWebAppConfig,IHost> build)
        {
            _webAppConfig = webAppConfig;
            _build = build;
        }
        public T GetHostedService<T>()
        {
            // Single throws when no hosted service of type T is registered, or when more than one
            // is.
            return GetServices<IHostedService>().OfType<T>().Single();
        }
        public T GetService<T>()
        {
            return GetHost().Services.GetService<T>();
        }
        public IEnumerable<T> GetServices<T>()
        {
            return GetHost().Services.GetServices<T>();
        }

        public void Start()
        {
            GetHost().Start();
        }

        public void Stop()
        {
            // Blocks the caller until the asynchronous stop finishes.
            StopAsync().GetAwaiter().GetResult();
        }

        public Task StartAsync(CancellationToken cancellationToken = default)
        {
            return GetHost().StartAsync(cancellationToken);
        }

        public async Task StopAsync(CancellationToken cancellationToken = default)
        {
            // There is nothing to stop when no host was built or it was already stopped, and this
            // path never triggers a build.
            if ( _host == null)
                return;
            
            await _host.StopAsync(cancellationToken);
            _host.Dispose();
            _host = null;
            // Firebird pools are cleared after disposal so pooled connections from the disposed
            // host are not reused by a rebuilt one.
            FbConnection.ClearAllPools();
        }

        public async Task StartConverter()
        {
            // Cyrovel starts before FSS. If it throws, the FSS worker is not started.
            var worker = GetHostedService<CyrovelEdoConverterWorker>();
            await worker.StartAsync();
            var fssWorker = GetHostedService<FssEdoConverterWorker>();
            await fssWorker.StartAsync();
        }

        public async Task StopConverter()
        {
            // Same order as StartConverter; an exception from the first worker leaves the second
            // one running.
            var worker = GetHostedService<CyrovelEdoConverterWorker>();
            await worker.StopAsync();
            var fssWorker = GetHostedService<FssEdoConverterWorker>();
            await fssWorker.StopAsync();
        }

        public void Dispose()
        {
            // Unlike StopAsync, this disposes without stopping the host first and leaves the
            // Firebird pools in place.
            _host?.Dispose();
            _host = null;
        }

        private IHost GetHost()
        {
            // Builds on first use, and again after StopAsync or Dispose has reset the field to
            // null.
            return _host ??= _build(_webAppConfig);
        }
    }
    
    internal class CryptoInit:ICrossCryptoInit
    {
        public Microsoft.Extensions.Logging.ILogger Logger { get;private set; }
    }
}
