using Microsoft.Extensions.DependencyInjection;

using StreamProvider.Abstraction;

namespace StreamProvider.NetImpl {
    /// <summary>
    ///     Класс расширение для регистрации в DI.
    /// </summary>
    public static class StreamProviderServiceExtensions {
        /// <summary>
        ///     Добавление поставщика потоков данных в DI контейнер.
        /// </summary>
        /// <param name="serviceCollection">Контейнер зависимостей в котором зарегистрировать.</param>
        /// <returns>Ссылка на контейнер зависимостей.</returns>
        public static IServiceCollection AddStreamNetProvider(this IServiceCollection serviceCollection) {
            // Singleton, so every consumer shares one dictionary and an id issued to one service
            // resolves in another. The container disposes it, closing held streams.
            return serviceCollection.AddSingleton<IStreamProvider, StreamProvider>();
        }
    }
}
