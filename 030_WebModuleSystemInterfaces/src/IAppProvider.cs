using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WebModuleSystem.Interfaces
{
    /// <summary>
    /// The provider is disposable, so its holder must dispose it. Hosted services and the converter
    /// start and stop through separate calls. Each of these calls is documented to raise
    /// WebModuleSystemException on failure.
    /// </summary>
    public interface IAppProvider: IDisposable
    {
        T GetHostedService<T>();
        T GetService<T>();
        /// <summary>
        /// Sequence form of GetService, for types that may have more than one registration.
        /// </summary>
        IEnumerable<T> GetServices<T>();
        /// <exception cref="WebModuleSystemException">
        /// Ошибка при синхронном запуске хостовых сервисов <see cref="IHostedService"/>
        /// </exception>
        void Start();
        /// <exception cref="WebModuleSystemException">
        /// Ошибка при синхронном завершении хостовых сервисов <see cref="IHostedService"/>
        /// </exception>
        void Stop();
        /// <exception cref="WebModuleSystemException">
        /// Ошибка при асинхронном запуске хостовых сервисов <see cref="IHostedService"/>
        /// </exception>
        Task StartAsync(CancellationToken cancellationToken = default);
        /// <exception cref="WebModuleSystemException">
        /// Ошибка при асинхронном завершении хостовых сервисов <see cref="IHostedService"/>
        /// </exception>
        Task StopAsync(CancellationToken cancellationToken = default);
        /// <exception cref="WebModuleSystemException">
        /// Ошибка при запуске конвертора
        /// </exception>
        Task StartConverter();
        /// <exception cref="WebModuleSystemException">
        /// Ошибка при завершении работы конвертора
        /// </exception>
        Task StopConverter();
    }
}
