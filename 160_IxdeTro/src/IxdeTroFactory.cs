using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NativeLibs;
using NativeLibs.Interfaces;
using IxdeTro.DI;
using IxdeTro.Interface.Base;

namespace IxdeTro
{
    /// <summary>
    /// Запуск криптоядра и создание криптосервиса для хоста.
    /// </summary>
    public static class IxdeTroFactory
    {
        private static ITxCryptoLibInit _libInit;

        /// <summary>
        /// Инициализирует криптоядро (один раз на процесс); сообщения ядра пишутся в cryptoInit.Logger.
        /// </summary>
        /// <exception cref="System.DllNotFoundException">Криптоядро не инициализировалось.</exception>
        public static void Initialize(ICrossCryptoInit cryptoInit)
        {
            _libInit ??= new TxCryptoNativeLibInit(cryptoInit);
        }

        /// <summary>
        /// Криптосервис со своим набором внутренних сервисов.
        /// </summary>
        /// <param name="crossCryptoLogon">Запрос PIN токена (null - PIN не запрашивается)</param>
        /// <param name="nameEnquirer">Запрос имени контейнера для резервной копии (null - копия не создается)</param>
        /// <param name="loggerFactory">Фабрика логгеров (null - без журнала)</param>
        public static IIxdeTro Create(ICrossCryptoTokenLogon crossCryptoLogon,
            ICrossCryptoContainerNameEnquirer nameEnquirer, ILoggerFactory loggerFactory)
        {
            var provider = new ServiceCollection()
                .AddIxdeTro(crossCryptoLogon, nameEnquirer, loggerFactory)
                .BuildServiceProvider();
            return provider.GetRequiredService<IIxdeTro>();
        }
    }
}
